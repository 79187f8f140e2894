/*
 * Wraps a character's Animator and keeps it off until Start has found the parent Character. Each
 * Update copies character state (hugging, dancing, ragdoll, climbing) into animator bools. For the
 * locally owned Photon view, it also sets playback speed from movement. Root-motion deltas build
 * up in OnAnimatorMove; each FixedUpdate copies the total into lastAnimDelta and resets it.
 * LateUpdate applies BoneScaler entries on top of the animated pose. The other methods pass
 * straight through to the Animator, except that SetBool refuses the two hand-closed keys.
 */
using UnityEngine;
using Photon.Pun;
using System;
using System.Collections.Generic;

namespace WELVEREN
{
    /// <summary>
    /// Handles all of the animation events that are related to the player
    /// </summary>
    public class AnimatorController : MonoBehaviour
    {

        #region BoneScaler

        /// <summary>
        /// Scales one bone over time. The scale is a lerp from one to targetScale, driven by timer
        /// / scaleTime. After Regrow the timer runs backward at twice the speed, and the scaler
        /// removes itself from its owner once the timer drops below -0.01.
        /// </summary>
        [Serializable]
        public class BoneScaler
        {
            AnimatorController animatorController;
            HumanBodyBones boneToEffect;
            Vector3 targetScale;
            Vector3 currentScale;
            float scaleTime;
            float timer;
            bool regrow;

            public BoneScaler(HumanBodyBones newBone, Vector3 newTargetScale, float totalScaleTime, AnimatorController newAnimatorController)
            {
                boneToEffect = newBone;
                targetScale = newTargetScale;
                scaleTime = totalScaleTime;
                animatorController = newAnimatorController;
            }
            public void Update()
            {
                // Example: with scaleTime 1, a fully grown scaler at timer 1 returns to timer 0 in
                // about half a second after Regrow.
                timer += Time.deltaTime * (regrow ? -2 : 1);

                //Clamp timer down
                if(timer > scaleTime)
                {
                    timer = scaleTime;
                }

                // Example: timer 0.5 and scaleTime 1 with a target of (0,0,0) give a scale of
                // (0.5,0.5,0.5).
                currentScale = Vector3.Lerp(Vector3.one, targetScale, timer / scaleTime);

                if(regrow && timer < -0.01f)
                {
                    // RemoveBoneScale removes every scaler in the owner's list that has this bone,
                    // not only this one.
                    animatorController.RemoveBoneScale(boneToEffect);
                }
            }

            public void Regrow()
            {
                regrow = true;
            }

            /// <summary>
            /// Changing scaleTime rescales the current progress. Example: timer 1 with newTime 2
            /// gives t = 0.5, so the bone starts its regrow from halfway.
            /// </summary>
            public void Regrow(float newTime)
            {
                scaleTime = newTime;
                regrow = true;
            }
            public bool IsBone(HumanBodyBones bone)
            {
                if(boneToEffect == bone)
                {
                    return true;
                }
                return false;
            }

            public HumanBodyBones GetBone()
            {
                return boneToEffect;
            }
            public Vector3 GetScale()
            {
                return currentScale;
            }
        }
        #endregion
        #region Delegates
        public delegate void HandleAnimationEvent(AnimationEvent animationEvent);
        public HandleAnimationEvent animatorEventHandler;

        #endregion

        #region Variables
        public Character myCharacter;

        /// <summary>
        /// Sum of root-motion deltaPosition over the animator steps since the last FixedUpdate.
        /// </summary>
        private Vector3 animDelta;
        /// <summary>
        /// The previous physics step's total, read through GetLastAnimDelta.
        /// </summary>
        private Vector3 lastAnimDelta;

        /// <summary>
        /// Base animator speed before movement additives and multipliers.
        /// </summary>
        private const float DEFAULT = 1.0f;

        private Animator anim;
        private string dancing = "Dancing";

        /// <summary>
        /// Read and applied in LateUpdate. AddBoneScaler does not check for duplicates, so several
        /// scalers for one bone all write in list order and the last one wins.
        /// </summary>
        public List<BoneScaler> boneScalers = new List<BoneScaler>();

        /// <summary>
        /// Copies applyRootMotion on every Update so it can be seen in the Debug foldout.
        /// </summary>
        [Homebrew.Foldout("Debug", false), SerializeField]
        private bool rootMotionStatus;
        private float lastSyncTime = 0f;
        private float currentSyncTime = 0f;
        Quaternion startRot = Quaternion.identity;
        Quaternion targetRot = Quaternion.identity;
        Quaternion[] targetRotation;

        string climbing = "Climbing";
        string ragdolled = "Ragdolled";
        string s_hugging = "Hugging";
        /// <summary>
        /// Compared against in SetBool to refuse these two keys.
        /// </summary>
        string leftHandClosed = "LeftHandClosed";
        string rightHandClosed = "RightHandClosed";

        #endregion
        void Awake()
        {
            // The Animator is disabled until Start has found the parent Character, so it does not
            // run with no owner.
            anim = GetComponent<Animator>();
            anim.enabled = false;
        }

        void Start()
        {
            myCharacter = GetComponentInParent<Character>();
            lastAnimDelta = new Vector3();

            if (myCharacter)
            {
                targetRot = myCharacter.GetRigidbody().rotation;
            }
            else
            {
                //If we can't find the parent character automatically, let's just add an AnimatorEventHandler
                gameObject.AddComponent<DummyAnimatorEventHandler>();
                // Destroy is deferred to the end of the frame, so the lines below still run and
                // turn the animator back on.
                Destroy(this);
            }

            anim.applyRootMotion = true;
            anim.enabled = true;
        }

        /// <summary>
        /// Passes the animation event on to the animation event handler.
        /// </summary>
        public void HandleAnimatorEvent(AnimationEvent animationEvent)
        {
            if (animatorEventHandler != null)
            {
                animatorEventHandler(animationEvent);
            }
        }

        private void OnAnimatorIK(int layerIndex)
        {
            // With no character there is no IK controller to forward to.
            if (myCharacter == null)
            {
                return;
            }
            myCharacter.iKController.OnAnimatorIK(layerIndex);
        }
        /// <summary>
        /// Because this callback exists, Unity does not apply root motion to the object itself. The
        /// delta is only collected here for other code to read.
        /// </summary>
        void OnAnimatorMove()
        {
            animDelta += GetDeltaPosition();
        }

        private void Update()
        {
            if (myCharacter == null)
            {
                // Without a character the component switches itself off instead of failing on
                // every frame.
                enabled = false;
                return;
            }

            rootMotionStatus = anim.applyRootMotion;
            Update_HugCharacter();
            Update_Dancing();
            Update_Ragdolled();
            Update_Climbing();

            //Boost the speed if we are running
            if (myCharacter.phoView.IsMine)
            {
                // Example: additives 0.5 and multiplier 2 give (1 + 0.5) * 2 = 3, which the next
                // line clamps to between 0 and 5. Copies that are not owned locally keep whatever
                // speed was last set, for example by ReceivedNetworkSpeed.
                anim.speed = (DEFAULT + myCharacter.movement.GetSpeedAdditives()) * myCharacter.movement.GetSpeedMultiplier();
                anim.speed = Mathf.Clamp(anim.speed, 0, 5f);
            }
            
        }

        private void FixedUpdate()
        {
            NormalMovement();
        }

        private void PhotonUpdate(PhotonStream stream)
        {
        }

        private void UpdateSyncedFloats()
        {
        }

        /// <summary>
        /// Moves the player to where they need to be for our normal movement
        /// </summary>
        private void NormalMovement()
        {
            // Root motion is forced back on at every physics step, whatever other code set.
            anim.applyRootMotion = true;

            // The accumulated total is copied into the existing vector and then reset, so the next
            // step's sum starts at zero.
            lastAnimDelta.Set(animDelta.x, animDelta.y, animDelta.z);
            animDelta = Vector3.zero;
        }

        /// <summary>
        /// Handles all of the climbing animations for the Character.
        /// </summary>
        private void Update_Climbing()
        {
            anim.SetBool(climbing, myCharacter.movement.GetMovementState() == Movement.MovementState.Climbing);
        }

        /// <summary>
        /// Handles the ragdoll state of the Character.
        /// </summary>
        private void Update_Ragdolled()
        {
            anim.SetBool(ragdolled, myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling);
        }

        /// <summary>
        /// Handles all of the dancing animations.
        /// </summary>
        private void Update_Dancing()
        {
            anim.SetBool(dancing, myCharacter.movement.IsDancing);
        }

        private void Update_HugCharacter()
        {
            // True only when the held item is a Character whose CharacterHuggingMe flag is set.
            anim.SetBool(s_hugging, myCharacter.inventory.curItem is Character && (myCharacter.inventory.curItem as Character).CharacterHuggingMe);
        }

        /// <summary>
        /// Runs after animation evaluation, so the scale written here overrides the animated pose
        /// each frame.
        /// </summary>
        private void LateUpdate()
        {
            for(int i = 0; i < boneScalers.Count; i++)
            {
                BoneScaler bs = boneScalers[i];
                bs.Update();
                anim.GetBoneTransform(bs.GetBone()).localScale = bs.GetScale();
            }
        }

        public void AddBoneScaler(HumanBodyBones bone, Vector3 newScale, float scaleTime)
        {
            boneScalers.Add(new BoneScaler(bone, newScale, scaleTime, this));
        }

        public void RemoveBoneScale(HumanBodyBones bone)
        {
            for(int i = 0; i < boneScalers.Count; i++)
            {
                if(boneScalers[i].GetBone() == bone)
                {
                    boneScalers.RemoveAt(i);
                    // Stepping back keeps the index on the element that moved into the removed
                    // slot, so consecutive matches are all removed.
                    i--;
                }
            }
        }

        /// <summary>
        /// Only marks matching scalers for regrowth. Removal happens later in BoneScaler.Update
        /// once their timers go below zero.
        /// </summary>
        public void RegrowBone(HumanBodyBones bone)
        {
            for(int i = 0; i < boneScalers.Count; i++)
            {
                if(boneScalers[i].GetBone() == bone)
                {
                    boneScalers[i].Regrow();
                }
            }
        }

        public void RegrowBone(HumanBodyBones bone, float newTime)
        {
            for (int i = 0; i < boneScalers.Count; i++)
            {
                if (boneScalers[i].GetBone() == bone)
                {
                    boneScalers[i].Regrow(newTime);
                }
            }
        }

        public void SetRootMotionTho()
        {
            anim.applyRootMotion = true;
        }

        /// <summary>
        /// Sets an integer parameter on the animator.
        /// </summary>
        public void SetInteger(string value, int key)
        {
            anim.SetInteger(value, key);
        }

        /// <summary>
        /// Gets the animator's speed.
        /// </summary>
        /// <returns>The animator's speed.</returns>
        public float GetAnimatorSpeed()
        {
            return anim.speed;
        }

        /// <summary>
        /// Gets the last accumulated animation delta.
        /// </summary>
        /// <returns>The last animation delta.</returns>
        public Vector3 GetLastAnimDelta()
        {
            return lastAnimDelta;
        }

        /// <summary>
        /// Gets the animation's delta position.
        /// </summary>
        /// <returns>The delta position.</returns>
        public Vector3 GetDeltaPosition()
        {
            return anim.deltaPosition;
        }

        /// <summary>
        /// Gets the animation's delta rotation.
        /// </summary>
        /// <returns>The delta rotation.</returns>
        public Quaternion GetDeltaRotation()
        {
            return anim.deltaRotation;
        }

        public void SetTrigger(string trigger)
        {
            anim.SetTrigger(trigger);
        }

        public void SetBool(string key, bool value)
        {
            // The hand-closed keys are refused here. SetLeftHandClosed and SetRightHandClosed are
            // the only ways to set them.
            if(key == leftHandClosed)
            {
                Debug.LogError("pls stop");
                return;
            }
            if(key == rightHandClosed)
            {
                Debug.LogError("no");
                return;
            }
            anim.SetBool(key, value);
        }

        public void SetRightHandClosed(bool state)
        {
            anim.SetBool("RightHandClosed", state);
        }

        public void SetLeftHandClosed(bool state)
        {
            anim.SetBool("LeftHandClosed", state);
        }

        public void SetLookAtPosition(Vector3 position)
        {
            anim.SetLookAtPosition(position);
        }

        public void SetLookAtWeight(float weight)
        {
            // The arguments are the overall weight, body 0, head weight, eyes 0 and clamp 0.4, so
            // only the head turns.
            anim.SetLookAtWeight(weight, 0, weight, 0, .4f);
        }

        public void SetLookAtWeightInteractable(float weight)
        {
            // Body, head and eyes all use the same weight, with clamp 0.4.
            anim.SetLookAtWeight(weight, weight, weight, weight, .4f);
        }

        public Transform GetBone(HumanBodyBones bodyBone)
        {
            // This lazy fetch covers calls made before Awake has run.
            if (anim == null)
                anim = GetComponent<Animator>();

            Transform bone = anim.GetBoneTransform(bodyBone);

            if (bone != null)
                return bone;

            Transform old = transform.parent;

            //We need to get something from a weird placed object that doesn't the bone to retrieve
            transform.parent = HierarchyManager.Temporary;

            bone = anim.GetBoneTransform(bodyBone);

            transform.parent = old;

            return bone;
        }

        public void SetFloat(string key, float value)
        {
            anim.SetFloat(key, value);
        }

        public float GetFloat(string key)
        {
            return anim.GetFloat(key);
        }

        public bool UsingRootMotion()
        {
            return anim.applyRootMotion;
        }

        public void ReceivedNetworkSpeed(float speed)
        {
            // Unlike Update, this sets the speed with no clamp.
            anim.speed = speed;
        }
        public int GetInteger(string key)
        {
            return anim.GetInteger(key);
        }

        public void ResetTrigger(string trigger)
        {
            anim.ResetTrigger(trigger);
        }

        public void LeaveSeat()
        {
            anim.SetTrigger("LeaveSeat");
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position)
        {
            anim.SetIKPosition(goal, position);
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float weight)
        {
            anim.SetIKPositionWeight(goal, weight);
        }


        public void SetIKRotationWeight(AvatarIKGoal goal, float weight)
        {
            anim.SetIKRotationWeight(goal, weight);
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation)
        {
            anim.SetIKRotation(goal, rotation);
        }

        /// <summary>
        /// Gets the character's Animator component.
        /// </summary>
        /// <returns>The character's animator.</returns>
        public Animator GetAnim()
        {
            return anim;
        }
    }
}
