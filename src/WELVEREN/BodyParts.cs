/*
 * Holds a character's attachment transforms, ragdoll rigidbodies and per-part colliders, and maps
 * colliders to and from their index. Set must be called first: it takes the character from the
 * IKController, pulls six ragdoll rigidbodies out of the puppet master's muscle list and sets drag
 * on the root. The hand-joint methods and the right-hand jiggler read the character stored there.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class BodyParts
    {

        public Transform rightHandHoldPos;
        public Transform leftHandHoldPos;
        public Transform ragdollRightHandHoldPos;
        public Transform neckDir;
        public Transform mouthPos;
        public Rigidbody ragdollRoot;
        public Rigidbody ragdollRightHand;
        public Rigidbody ragdollLeftHand;
        public Rigidbody ragdollRightFoot;
        public Rigidbody ragdollLeftFoot;
        public Rigidbody ragdollHead;
        public Transform waist;
        public Transform pocketTarget;
        public CharacterCollider[] partColliders;
        public Transform[] partModels;
        private Character myCharacter;
        public Transform mouthPosChild;
        #region BodyPart Methods
        // Returns the id of the collider
        public int GetBodyPartId(CharacterCollider collider)
        {
            for(int i = 0; i < partColliders.Length; i ++)
            {
                if(partColliders[i] == collider)
                {
                    return i;
                }
            }
            // Returned when the collider is not one of partColliders; GetPartCollider maps this -1
            // back to element 0.
            return -1;
        }

        // Returns the collider that corresponds to the collider id
        public CharacterCollider GetPartCollider(int bodyPart_id)
        {
            // The not-found id -1 falls back to the first collider; any other out-of-range id
            // throws from the array index.
            if(bodyPart_id == -1)
            {
                return partColliders[0];
            }
            return partColliders[bodyPart_id];
        }

        // Returns the closet collider available
        public CharacterCollider GetClosestBodyPart(Vector3 position)
        {
            // Starts with element 0 as the best candidate, so partColliders must not be empty.
            // Only a strictly smaller distance replaces it, so ties keep the lower index.
            int closetIndex = 0;
            float closetDistance = Vector3.Distance(position, partColliders[closetIndex].transform.position);

            for(int i = 1; i < partColliders.Length; i ++)
            {
                float distance = Vector3.Distance(position, partColliders[i].transform.position);

                if(distance < closetDistance)
                {
                    closetIndex = i;
                    closetDistance = distance;
                }
            }

            return partColliders[closetIndex];
        }

        /// <summary>
        /// Stores the character before SetBodyParts, which reads its ragdoll. The drag of 2 is set
        /// on the root only after SetBodyParts has filled ragdollRoot.
        /// </summary>
        public void Set(IKController iK, Transform skinTransform)
        {
            myCharacter = iK.myCharacter;
            SetBodyParts(iK, skinTransform);
            ragdollRoot.drag = 2f;
        }

        private void SetBodyParts(IKController iK, Transform skinTransform)
        {

            // Fills the six ragdoll rigidbodies from fixed positions in the puppet master's muscle
            // list, so these fields depend on that list's order.
            ragdollHead = myCharacter.ragdoll.puppetMaster.muscles[11].joint.GetComponent<Rigidbody>();
            ragdollRoot = myCharacter.ragdoll.puppetMaster.muscles[0].joint.GetComponent<Rigidbody>();
            ragdollRightHand = myCharacter.ragdoll.puppetMaster.muscles[14].joint.GetComponent<Rigidbody>();
            ragdollLeftHand = myCharacter.ragdoll.puppetMaster.muscles[10].joint.GetComponent<Rigidbody>();
            ragdollRightFoot = myCharacter.ragdoll.puppetMaster.muscles[6].joint.GetComponent<Rigidbody>();
            ragdollLeftFoot = myCharacter.ragdoll.puppetMaster.muscles[3].joint.GetComponent<Rigidbody>();
        }

        #endregion


        /// <summary>
        /// Connects the target joint to the ragdoll right hand and removes all constraints from the
        /// first muscle's rigidbody.
        /// </summary>
        public void FixRightHandTo(ConfigurableJoint target, Vector3 posOffset = new Vector3(), Quaternion rotOffset = new Quaternion())
        {
            target.connectedBody = ragdollRightHand;
            myCharacter.ragdoll.puppetMaster.muscles[0].rigidbody.constraints = RigidbodyConstraints.None;
        }

        /// <summary>
        /// Same as FixRightHandTo, but for the ragdoll left hand.
        /// </summary>
        public void FixLeftHandTo(ConfigurableJoint target, Vector3 posOffset = new Vector3(), Quaternion rotOffset = new Quaternion())
        {
            target.connectedBody = ragdollLeftHand;
            myCharacter.ragdoll.puppetMaster.muscles[0].rigidbody.constraints = RigidbodyConstraints.None;
        }

        private FIMSpace.Jiggling.FJiggling_Active rightHandJiggler;
        /// <summary>
        /// Creates the jiggler lazily on the first call by adding it to the animator's right-hand
        /// bone, then returns the cached instance. Unity's bool test treats a destroyed component
        /// as false, so a destroyed jiggler is created again.
        /// </summary>
        public FIMSpace.Jiggling.FJiggling_Active GetRightHandJiggler()
        {
            if(rightHandJiggler)
            {
                return rightHandJiggler;
            }

            rightHandJiggler = myCharacter.animController.GetBone(HumanBodyBones.RightHand).gameObject.AddComponent<FIMSpace.Jiggling.FJiggling_Active>();

            return rightHandJiggler;
        }

       
    }
}
