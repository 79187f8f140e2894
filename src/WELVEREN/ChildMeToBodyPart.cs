/*
 * Reparents this object onto a humanoid bone of a given Animator. When a Character is found, it
 * also records this transform in one of the character's bodyParts slots, chosen by bodyPartTarget.
 * If the animator's object is inactive, the animator is moved under HierarchyManager.Temporary for
 * the bone lookup, then its parent and local pose are restored. Subclasses override Child to
 * attach elsewhere.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ChildMeToBodyPart : MonoBehaviour
    {
        public HumanBodyBones humanBodyBoneTarget;
        public BodyPartTarget bodyPartTarget;

        protected Character myCharacter;

        /// <summary>
        /// These hold the animator's parent and local pose only for the span of one Child call with
        /// an inactive animator.
        /// </summary>
        private Transform oldParent;
        private Vector3 oldPosition;
        private Quaternion oldRotation;

        public enum BodyPartTarget
        {
            None,
            RightHandHoldPos,
            RagdollRightHandHoldPos,
            MouthPos,
            PocketTarget,
            LeftHandHoldPos
        }

        public virtual void Child(IKController iKController, Animator anim)
        {
            myCharacter = iKController.myCharacter;

            bool wasActive = anim.gameObject.activeInHierarchy;

            // Only an animator that is inactive in the hierarchy takes this detour; an active one
            // is used directly.
            if (!wasActive)
            {
                oldParent = anim.transform.parent;
                oldPosition = anim.transform.localPosition;
                oldRotation = anim.transform.localRotation;

                anim.transform.parent = HierarchyManager.Temporary;

                // This activates this component's own object, not the animator's.
                gameObject.SetActive(true);
            }

            // GetBoneTransform returns null for a bone the avatar lacks, which would leave this
            // object at the scene root.
            transform.parent = anim.GetBoneTransform(humanBodyBoneTarget);

            // Puts the animator back where it was, so only this object ends up moved.
            if (!wasActive)
            {
                anim.transform.parent = oldParent;
                anim.transform.localPosition = oldPosition;
                anim.transform.localRotation = oldRotation;
            }

            // Without a Character, the object stays parented to the bone but nothing is
            // registered.
            if (myCharacter == null)
                return;

            switch (bodyPartTarget)
            {
                // None, and any unlisted value, registers nothing.
                default:
                    break;
                case BodyPartTarget.RightHandHoldPos:
                    myCharacter.bodyParts.rightHandHoldPos = transform;
                    break;
                case BodyPartTarget.RagdollRightHandHoldPos:
                    myCharacter.bodyParts.ragdollRightHandHoldPos = transform;
                    break;
                case BodyPartTarget.MouthPos:
                    myCharacter.bodyParts.mouthPos = transform;
                    // A new MouthPosChild object is created under mouthPos each time this case
                    // runs.
                    myCharacter.bodyParts.mouthPosChild = new GameObject("MouthPosChild").transform;
                    myCharacter.bodyParts.mouthPosChild.parent = myCharacter.bodyParts.mouthPos;
                    myCharacter.bodyParts.mouthPosChild.LocalReset();
                    break;
                case BodyPartTarget.PocketTarget:
                    myCharacter.bodyParts.pocketTarget = transform;
                    break;
                case BodyPartTarget.LeftHandHoldPos:
                    myCharacter.bodyParts.leftHandHoldPos = transform;
                    break;
            }
        }
    }
}
