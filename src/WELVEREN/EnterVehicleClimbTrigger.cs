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
            // Subscribes when someone climbs and unsubscribes once that character leaves the climb,
            // so each climb triggers entry once, as the character that climbed.
            void OnExitClimb()
            {
                characterThatEnteredTrigger.movement.onExitClimbingState -= OnExitClimb;
                myCharacter = characterThatEnteredTrigger;
                EnterVehicleFromTrigger();
            }
            characterThatEnteredTrigger.movement.onExitClimbingState += OnExitClimb;
        }

        void EnterVehicleFromTrigger()
        {

            // Enters as the character that is leaving the climb.
            vehicleToEnter.InteractRPC(myCharacter.phoView.ViewID);
        }
    }
}
