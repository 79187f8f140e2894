/*
 * Has-item logic for a baby bot. An Edible or Drinkable item starts the inherited itemAction
 * event; anything else, including no item, sends the bot to Idle.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BabyHasItemStateLogic : HasItemStateLogic
    {
        public BabyHasItemStateLogic(AICharacter myCharacter) : base(myCharacter)
        {
        }

        public override void DetermineEvent()
        {
            base.DetermineEvent();
            Item item = myCharacter.myCharacter.inventory.curItem;

            if(item == null)
            {
                // There is no return here. A null item also falls into the else below, so Idle is
                // set twice.
                myCharacter.SetBotState(AICharacter.BotState.Idle);
            }

            if(item is Edible ||
                item is Drinkable)
            {
                myCharacter.StartBotEvent(itemAction);
            }
            else
            {
                myCharacter.SetBotState(AICharacter.BotState.Idle);
            }
        }

       
    }
}
