/*
 * Idle logic for a dad bot. It tries InteractWithEnemy first and falls back to the base pickup
 * event only when no event is current afterward.
 */
using UnityEngine;

namespace WELVEREN{
    public class DaddyIdleLogic : IdleStateLogic
    {
        private InteractWithEnemy interactWithEnemy;
        public DaddyIdleLogic(AICharacter myCharacter) : base(myCharacter)
        {
            interactWithEnemy = new InteractWithEnemy();
        }

        public override void DetermineEvent()
        {
            myCharacter.StartBotEvent(interactWithEnemy);
            // A null current event here means the enemy interaction did not start.
            if(myCharacter.GetCurrentEvent() == null){
                base.DetermineEvent();
            }
        } 
    }
}
