/*
 * Drives an Animator's look-at IK for a character's head. Awake builds two preset weight sets,
 * Start caches the Animator, and Unity's OnAnimatorIK calls HandleHead for each IK layer. An
 * overrideTarget wins outright. Otherwise, once a party member is known, layer 0 eases the look
 * position toward targetWorldPos and applies the weight fields, which SetHeadControlSettings can
 * replace with a preset.
 */
using System;
using UnityEngine;
namespace WELVEREN
{
    public class HeadControl : MonoBehaviour
    {
        /// <summary>
        /// One set of look-at weights plus a depth, copied into the component by
        /// SetHeadControlSettings.
        /// </summary>
        [Serializable]
        public class HeadControlSettings
        {
            public float bodyWeight = .25f;
            public float headWeight = .5f;
            public float eyesWeight = 1;
            public float clampWeight = .5f;
            public float zDistance = 0.5f;

            public HeadControlSettings(float newbodyWeight, float newheadWeight, float neweyesWeight, float newclampWeight, float newzDistance)
            {
                bodyWeight = newbodyWeight;
                headWeight = newheadWeight;
                eyesWeight = neweyesWeight;
                clampWeight = newclampWeight;
                zDistance = newzDistance;
            }
        }

        public Animator animController;
        public Vector3 currentLookPosition;
        [SerializeField]
        private bool active = false;
        public HeadControlSettings customizationHeadControl;
        public HeadControlSettings optionsHeadControl;

        public float bodyWeight = .25f; //0 - 1, how much the body takes part in the LookAt
        public float headWeight = .5f;  //0 - 1, how much the head takes part in the LookAt
        public float eyesWeight = 1;    //0 - 1, how much the eyes take part in the LookAt
        public float clampWeight = .5f; //0 - 1, how much clamping takes place in the bone rotations
        public float zDistance = 0.5f;
        float lookAtWeight = 0;
        public Transform overrideTarget;

        PartyMember partyMember;

        private float controllerLookSpeed = 3000f;

        Vector3 screenPoint;
        Vector3 targetWorldPos;
        Vector3 rawControllerInput;

        void Awake()
        {
            // Replaces whatever the Inspector held for both presets. Customization uses body .25,
            // head .5, eyes 1, clamp .5 and depth 0. Options uses body 0, head 1, eyes 1, clamp 0
            // and depth 0.5.
            customizationHeadControl = new HeadControlSettings(.25f, .5f, 1f, 0.5f, 0f);
            optionsHeadControl = new HeadControlSettings(0f, 1f, 1f, 0.0f, 0.5f);
        }

        // Start is called before the first frame update
        void Start()
        {
            // Overwrites any Inspector-assigned Animator with the one on this object.
            animController = GetComponent<Animator>();
        }

        public void SetPartyMember(PartyMember partyMember)
        {
            this.partyMember = partyMember;
            ResetScreenPoint();
        }

        void OnAnimatorIK(int layerIndex)
        {
            HandleHead(layerIndex);
        }

        void HandleHead(int layerIndex)
        {
            if (overrideTarget != null)
            {
                animController.SetLookAtPosition(overrideTarget.position);
                // This overload leaves the body, head, eyes and clamp weights at Unity's defaults,
                // so the weight fields play no part while an override is set.
                animController.SetLookAtWeight(1);
                return;
            }

            if (partyMember == null)
            {
                // Without a known party member, it adopts the first one and skips look-at for this
                // call. PartyManager.instance must exist.
                if (PartyManager.instance.PartyMembers.Count > 0)
                {
                    partyMember = PartyManager.instance.PartyMembers[0];
                }
                return;
            }

            // Only layer 0 runs the update, so extra IK layers do not advance the easing a second
            // time in one frame.
            if (layerIndex == 0)
            {
                UpdateTargetPos();

                // Each call moves a fraction Time.deltaTime * 10 of the remaining distance, about
                // a sixth per frame at 60 fps. At 10 fps or below, Lerp clamps the fraction to 1
                // and the look position snaps to the target.
                currentLookPosition = Vector3.Lerp(currentLookPosition, targetWorldPos, Time.deltaTime * 10f);
                animController.SetLookAtPosition(currentLookPosition);
                // Keeps the overall weight in the 0 to 1 range that SetLookAtWeight expects.
                lookAtWeight = Mathf.Clamp(lookAtWeight, 0, 1);
                animController.SetLookAtWeight(lookAtWeight, bodyWeight, headWeight, eyesWeight, clampWeight);
            }
        }

        void UpdateTargetPos()
        {
        }

        void ResetScreenPoint()
        {
            // Screen centre in pixels with zDistance as depth; on a 1920x1080 screen with
            // zDistance 0.5 this gives (960, 540, 0.5).
            screenPoint.Set(Screen.width * .5f, Screen.height * .5f, zDistance);
        }

        public void SetHeadControlSettings(HeadControlSettings newHeadControlSettings)
        {
            // zDistance is copied as well, but it only reaches screenPoint the next time
            // ResetScreenPoint runs, which happens in SetPartyMember.
            bodyWeight = newHeadControlSettings.bodyWeight;
            headWeight = newHeadControlSettings.headWeight;
            eyesWeight = newHeadControlSettings.eyesWeight;
            clampWeight = newHeadControlSettings.clampWeight;
            zDistance = newHeadControlSettings.zDistance;
        }

        public void ToggleActive(bool state)
        {
            active = state;
        }
    }
}
