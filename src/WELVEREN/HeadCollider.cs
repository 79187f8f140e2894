/*
 * On the main head collider only, each physics step casts a ray upward when the character isn't
 * grounded. It checks for an object named by the ceiling string within distance on the toHit
 * layers, then checks ownership through the PhotonView.
 */
using UnityEngine;

// This class controls Head Colliders

namespace WELVEREN {
    public class HeadCollider : CharacterCollider {
        public float distance = 0.25f;
        public LayerMask toHit;

        string ceiling = "Ceiling";
        void FixedUpdate() {
            if (colliderType != CharacterColliderType.Main) return;

            if (!myCharacter.movement.IsGrounded() && Physics.Raycast(transform.position, Vector3.up, out RaycastHit hit, distance, toHit) && hit.collider.gameObject.name.Equals(ceiling)) {
                if (myCharacter.phoView.IsMine) {
                    myCharacter.ragdoll.GetRagdollState();
                }
            }
        }
    }
}
