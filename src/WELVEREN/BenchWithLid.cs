/*
 * Routes trigger entries on the bench. A local character jumping into the open bench is put into
 * the hiding place, and every other collider goes to the climb trigger.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BenchWithLid : MonoBehaviour
    {

        public Door myDoor;
        public HidingPlace myHidingPlace;
        public ClimbTrigger myClimbTrigger;

        private void OnTriggerEnter(Collider other)
        {
            CharacterCollider cc = other.GetComponent<CharacterCollider>();
            if (cc == null)
                return;
            // All conditions must hold: the character is locally owned, this is its main collider,
            // and it is airborne after a jump. The lid door must also be open and the hiding place
            // must accept the character. Anything else falls through to climbing.
            if (cc.GetCharacter().phoView.IsMine && cc.colliderType == CharacterColliderType.Main && !cc.GetCharacter().movement.IsGrounded() && cc.GetCharacter().movement.jumped && myDoor.GetDoorState() == Door.DoorState.Open && myHidingPlace.IsDetectableByCharacter(cc.GetCharacter()))
            {
                myHidingPlace.InteractButtonDown(cc.GetCharacter(), false);
            }
            else
            {
                myClimbTrigger.OnTriggerEnter(other);
            }
        }
    }
}
