/*
 * Breaks a joint when another physics object enters this trigger fast enough or heavy enough. The
 * break is sent to every client through an RPC.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class BreakJointTrigger : WELVERENObject
    {
        public Joint jointToBreak;
        public float breakForce = 5;

        public string onBreakSoundEvent = "";

        private void OnTriggerEnter(Collider other)
        {
            if (jointToBreak == null)
            {
                return;
            }

            if (!other.attachedRigidbody)
            {
                return;
            }

            // Ignores this object's own rigidbody so its own colliders cannot break the joint.
            if (other.attachedRigidbody == GetRigidbody())
            {
                return;
            }

            CharacterCollider charCollider = other.transform.GetComponent<CharacterCollider>();

            if (charCollider)
            {
                return;
            }
            
            if (other.attachedRigidbody.tag == "Object" || (charCollider != null && charCollider.colliderType!= CharacterColliderType.Main) )
            {
                if (jointToBreak)
                {
                    // Example: with breakForce 5, a 2 kg box moving at 6 m/s breaks the joint, and
                    // so does a resting 25 kg object, since either condition is enough.
                    if (other.attachedRigidbody.velocity.magnitude > breakForce || other.attachedRigidbody.mass>20 || (charCollider != null && charCollider.colliderType != CharacterColliderType.Main))
                    {
                        Debug.Log("SHELF BREAK", other.attachedRigidbody.gameObject);
                        // Sent to all clients, including this one, so every copy frees the body
                        // and destroys the joint.
                        phoView.RPC(nameof(BreakJoint), RpcTarget.All);
                    }
                }
            }

        }

        [Photon.Pun.PunRPC]
        public void BreakJoint()
        {
            if (jointToBreak != null)
            {
                // The jointed body is made non-kinematic before the joint is destroyed, so physics
                // takes over once it is released.
                jointToBreak.GetComponent<Rigidbody>().isKinematic = false;
                PlaySound(onBreakSoundEvent);
                Destroy(jointToBreak);
            }
        }
    }
}
