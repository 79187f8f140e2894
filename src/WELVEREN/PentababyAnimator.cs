/*
 * Drives the Animator's look-at IK so the chest and head turn toward a point about 10 units in
 * front of the chest. Set must be called first: it supplies the character, the pentababy and the
 * Animator. Once followCharacterForward is on, each layer-0 IK pass eases the target toward the
 * camera's forward direction, or flipped when ReverseDirection is set. While the pentababy is
 * Growing, it eases toward the character's transform forward instead. The weights applied come
 * from SetWeights or the serialized defaults.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class PentababyAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator anim;

        [SerializeField]
        private float headWeight = 1.0f;
        [SerializeField]
        private float bodyWeight = 0.1f;
        [SerializeField]
        private float clampWeight = 0.4f;

        private Character myCharacter;
        private Pentababy myPentababy;

        private Vector3 lookAtPosTarget;
        private float lookAtWeight;
        public bool followCharacterForward = false;

        private bool reverseDirection = false;
        public bool ReverseDirection
        {
            get
            {
                return reverseDirection;
            }
            set
            {
                reverseDirection = value;
            }
        }

        private Vector3 forwardVector = Vector3.zero;

        /// <summary>
        /// Must run before the first IK pass, because Update_LookAtPos reads myCharacter,
        /// myPentababy and anim.
        /// </summary>
        public void Set(Character character, Pentababy pentababy)
        {
            myCharacter = character;
            myPentababy = pentababy;
            anim = GetComponent<Animator>();

            // Writes a random value in the range -2 to 2 into the Animator float parameter, so
            // each instance gets its own value per call.
            anim.SetFloat("PentaBabyCycleOffset", Random.Range(-2.0f, 2.0f));
        }

        public void SetFollowCharacterForward()
        {
            followCharacterForward = true;
        }

        public void SetWeights(float newClampWeight, float newBodyWeight, float newHeadWeight)
        {
            clampWeight = newClampWeight;
            headWeight = newHeadWeight;
            bodyWeight = newBodyWeight;
        }

        /// <summary>
        /// Only layer 0 is handled, so the look-at position and weight are set once per IK pass.
        /// </summary>
        void OnAnimatorIK(int layerIndex)
        {
            if (followCharacterForward && layerIndex == 0 && followCharacterForward)
            {
                Update_LookAtPos();
                Update_LookAtWeight();
            }
        }

        private void Update_LookAtPos()
        {
            if (!myPentababy.Growing)
            {
                // The camera forward is scaled to 10 units and negated when reverseDirection is
                // set.
                forwardVector = (myCharacter.cameras.GetCurrentForwardVector() * 10f) * (reverseDirection ? -1f : 1f);
                // Lerp with t = 2 * deltaTime moves the target a fraction of the remaining
                // distance each frame. At 60 fps t is about 0.033, so roughly 3% per frame.
                // lookAtPosTarget starts at Vector3.zero, so the first frames sweep in from the
                // world origin.
                lookAtPosTarget = Vector3.Lerp(lookAtPosTarget,
                    anim.GetBoneTransform(HumanBodyBones.Chest).position + forwardVector,
                    2.0f * Time.deltaTime);
            }
            else
            {
                lookAtPosTarget = Vector3.Lerp(lookAtPosTarget,
                    anim.GetBoneTransform(HumanBodyBones.Chest).position + (myCharacter.transform.forward * 10.0f),
                    Time.deltaTime * 2.0f);
            }

            anim.SetLookAtPosition(lookAtPosTarget);
        }

        private void Update_LookAtWeight()
        {
            lookAtWeight = 1.0f;

            // Body, head and clamp come from the fields, and the eyes weight is fixed at 0.
            anim.SetLookAtWeight(lookAtWeight, bodyWeight, headWeight, 0.0f, clampWeight);
        }
    }
}
