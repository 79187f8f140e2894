/*
 * Bounces characters that land on it. The character's owner detects a grounded character falling
 * faster than 1 unit per second and sends InteractRPC to all peers; a ragdolled character that
 * cannot be detected gets a BounceRoot RPC that launches its ragdoll root upward. Repeated bounces
 * by the same character climb through the jumpPower table for the exit jump.
 */
using UnityEngine;
using Photon.Pun;
namespace WELVEREN
{
    public class Trampoline : Vehicle
    {
        [Homebrew.Foldout("Trampoline Properties", false)]
        public bool turnBody = true;
        [Homebrew.Foldout("Trampoline Properties", false)]
        public bool moveVehicle = true;

        [Homebrew.Foldout("Trampoline Properties", false)]
        public Transform centerPos;
        /// <summary>
        /// Ranges from 1 to 4 and indexes jumpPower at bounceCount - 1.
        /// </summary>
        int bounceCount = 1;
        float[] jumpPower = { 4f, 5f, 7.0f, 8.0f };
        bool ragdollBounce = false;
        protected override void EnterControllingState()
        {
            base.EnterControllingState();
            // Example: the same character bouncing repeatedly gets counts 1, 2, 3, 4, then 1
            // again, giving upward exit speeds of 4, 5, 7, 8 and then 4.
            if (GetCharacter() != prevCharacter||bounceCount == 4)
            {
                bounceCount = 1;
            }
            else
            {
                bounceCount++;
            }

            // Re-armed on every entry; BounceRoot clears it, so there is one ragdoll bounce per
            // entry.
            ragdollBounce = true;
            // Faces the seat horizontally toward a point 10 units along the camera's forward
            // vector.
            seat.forward = (GetCharacter().transform.position + (GetCharacter().cameras.GetForwardVector() * 10)).RemoveY(seat.position.y) - seat.position;
        }
        Character prevCharacter;
        protected override void EnterExitingState()
        {
            prevCharacter = GetCharacter();
            GetCharacter().movement.IsGrounded();
        }
        public void OnTriggerEnter(Collider other)
        {
            var otherC = other.GetComponent<CharacterCollider>();

            if (otherC == null)
                return;

            Character c = otherC.GetCharacter();
            // Only the character's owner sends the RPC, so each contact is sent once.
            if (!c.phoView.IsMine)
                return;
            if (!IsDetectableByCharacter(c))
            {
                if (ragdollBounce && c.ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE && otherC.colliderSubType == CharacterColliderSubType.Pelvis)
                    phoView.RPC("BounceRoot", RpcTarget.All, c.phoView.ViewID);
                return;
            }
            if(otherC.colliderType == CharacterColliderType.Main&&c.movement.IsGrounded()&& c.GetRigidbody().velocity.y<-1f)
                phoView.RPC("InteractRPC", RpcTarget.All, c.phoView.ViewID);
        }
        [PunRPC]
      public void BounceRoot(int id)
        {
            Character newC = PhotonView.Find(id).GetComponent<Character>();
            // Vertical velocity is zeroed first, so the upward speed after the bounce is 50
            // however fast the body fell.
            newC.bodyParts.ragdollRoot.velocity=  newC.bodyParts.ragdollRoot.velocity.RemoveY(0);
            newC.bodyParts.ragdollRoot.AddForce(Vector3.up*50,ForceMode.VelocityChange);
            ragdollBounce = false;

            }
        public override Vector3 GetExitForce()
        {
            // Only the owner gets a push: its move direction in camera space times 2, plus the
            // upward speed for the current bounce.
            if (!GetCharacter().phoView.IsMine)
                return Vector3.zero;
            return GetCharacter().cameras.TransformDirection(GetCharacter().controls.GetMoveDir() * 2f) + Vector3.up * jumpPower[bounceCount - 1];
        }
    }

}
