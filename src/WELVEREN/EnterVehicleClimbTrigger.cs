using WELVEREN;
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class EnterVehicleClimbTrigger : ClimbTrigger
    {
        public Vehicle vehicleToEnter = null;
        Character myCharacter = null;

        protected override void PostClimbEnter(Character characterThatEnteredTrigger)
        {
            base.PostClimbEnter(characterThatEnteredTrigger);
            myCharacter = characterThatEnteredTrigger;
            // Subscribes every time someone climbs, without unsubscribing, so one character can
            // trigger entry several times.
            characterThatEnteredTrigger.movement.onExitClimbingState += EnterVehicleFromTrigger;
        }

        void EnterVehicleFromTrigger()
        {

            // Enters as whichever character climbed most recently.
            vehicleToEnter.InteractRPC(myCharacter.phoView.ViewID);
        }
    }
}
