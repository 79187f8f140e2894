/*
 * Base has-item logic. It creates one ActionDownEvent and one ActionDownOnEnemy per logic object
 * for subclasses to start and reuse. Its own DetermineEvent does nothing.
 */
using UnityEngine;

namespace WELVEREN
{
    public class HasItemStateLogic : StateLogic
    {
        public ActionDownEvent itemAction;
        public ActionDownOnEnemy itemActionOnEnemy;

        public HasItemStateLogic(AICharacter myCharacter) : base(myCharacter)
        {
            itemAction = new ActionDownEvent();
            itemActionOnEnemy = new ActionDownOnEnemy ();
        }

        public override void DetermineEvent()
        {
            
        }
        
    }
}
