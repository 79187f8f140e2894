/*
 * Has-item logic for a dad bot. Holding a BabyRestrainy starts the inherited itemActionOnEnemy
 * event; any other item, or none, sends the bot to Idle.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DaddyHasItemStateLogic : HasItemStateLogic
    {
        public DaddyHasItemStateLogic(AICharacter myCharacter) : base(myCharacter)
        {
        }

        public override void DetermineEvent()
        {
            base.DetermineEvent();
            Item item = myCharacter.myCharacter.inventory.curItem;

            if(item == null)
            {
                // There is no return here. A null item also reaches the else below, so Idle is set
                // twice.
                myCharacter.SetBotState(AICharacter.BotState.Idle);
            }

            if(item is BabyRestrainy)
            {
                myCharacter.StartBotEvent(itemActionOnEnemy);
            }
            else
            {
                myCharacter.SetBotState(AICharacter.BotState.Idle);
            }
        }

       
    }
}
