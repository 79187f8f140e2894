/*
 * Base idle logic. It creates the pickup and enter-vehicle events once per logic object, and
 * DetermineEvent starts only the pickup event.
 */
using UnityEngine;

namespace WELVEREN
{
    public class IdleStateLogic : StateLogic
    {
        public PickUpItemEvent pickUpItem;
        public EnterVehicle enterVehicle;

        public IdleStateLogic(AICharacter myCharacter) : base(myCharacter)
        {
            pickUpItem = new PickUpItemEvent();
            enterVehicle = new EnterVehicle();
        }

        public override void DetermineEvent()
        {
            myCharacter.StartBotEvent(pickUpItem);
        }

       
    }
}
