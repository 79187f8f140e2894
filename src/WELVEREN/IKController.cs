/*
 * Moves a character's hands toward grab, hold, item and vehicle targets, and drives head look-at
 * and foot IK. Update runs a per-hand state machine (None, Stretching, Stretched, Retracting)
 * whose target is picked by priority from interactables, inventory switching, pickups, shards, the
 * held item and the vehicle. OnAnimatorIK records the animated hand positions and sets IK goals
 * per layer. LateUpdate then rebuilds the shoot and drink targets and overwrites the hand bones by
 * blending from those recorded positions, between item, vehicle and interactable pre/post hooks.
 * Set and InitHands must run first, since nearly every method reads myCharacter and SetTarget
 * reads the hand bone.
 */
using System;
using Photon.Pun;
using UnityEngine;
using Homebrew;
namespace WELVEREN
{
    /// <summary>
    /// Implements IPunObservable so Photon serialization can share the camera forward vector and
    /// animator speed between copies of this character.
    /// </summary>
    public class IKController : MonoBehaviour, IPunObservable
    {
        /// <summary>
        /// Shared target transforms. Stab, custom and eat targets are created in this class, while
        /// rightHandShoot and drinkTarget are only repositioned here, so those two must already
        /// exist.
        /// </summary>
        public CommonHandTargets commonHandTargets;

        /// <summary>
        /// Current phase of the right hand. It changes only through SetHandState, which ignores a
        /// request for the phase the hand already has.
        /// </summary>
        [Foldout("Debug", false)] [SerializeField]
        private HandState rightHandState;

        [SerializeField] [Foldout("Debug", false)]
        private HandState leftHandState;

        /// <summary>
        /// Per-hand target, smoothing and weight. HandSettings is a class, so the ref passing in
        /// UpdateHand and SetHandState changes the same instance.
        /// </summary>
        [SerializeField] private HandSettings leftHandSettings;
        [SerializeField] private HandSettings rightHandSettings;

        /// <summary>
        /// Interactable that a hand last stretched toward. Both hands share it, so when the left
        /// hand's vehicle and retract branches clear it, the right hand's retract check also sees
        /// the null.
        /// </summary>
        [SerializeField] private Interactable currentInteractableTarget;
        /// <summary>
        /// Euler offset applied only to the right-hand IK rotation; StretchRightHand uses
        /// rightHandFinalRotOffset instead.
        /// </summary>
        public Vector3 rightHandOffset = new Vector3(0, -90, 90);
        /// <summary>
        /// Used only by StretchLeftHand; the left-hand IK rotation goal has no offset.
        /// </summary>
        private Vector3 leftHandOffset = new Vector3(0, -90, 180);

        /// <summary>
        /// Both Specifics methods copy this into the per-hand override speeds at the top of every
        /// call, before any early return. It therefore sets stretch speed for every target, not
        /// only for pickups. The two values of 1 below apply only until the first Specifics call.
        /// </summary>
        private float pickupOverrideSpeed = 5;
        private float rightHandOverrideSpeed = 1;
        private float leftHandOverrideSpeed = 1;
        [HideInInspector] public Character myCharacter;
        [HideInInspector] public PhotonView phoView;
        [HideInInspector] public WELVERENObject root;

        private float lastWeight;

        private bool syncAnimRotation = true;

        /// <summary>
        /// Needs a parent transform. The WELVERENObject is searched for on the parent and its
        /// descendants, which includes this object.
        /// </summary>
        private void Awake()
        {
            phoView = GetComponent<PhotonView>();
            root = transform.parent.GetComponentInChildren<WELVERENObject>();
        }

        /// <summary>
        /// Creates the stab target once and caches it. It is parented to the camera transform that
        /// is current at that first call, reset with LocalReset, moved along the camera's current
        /// forward vector and then rotated. Later camera changes do not re-parent the cached
        /// target.
        /// </summary>
        public Transform GetStabTarget()
        {
            if (commonHandTargets.stabTarget != null)
            {
                return commonHandTargets.stabTarget;
            }

            commonHandTargets.stabTarget = new GameObject("StabTarget").transform;
            commonHandTargets.stabTarget.parent = myCharacter.cameras.GetCurrentTransform();
            commonHandTargets.stabTarget.LocalReset();
            commonHandTargets.stabTarget.position += myCharacter.cameras.GetCurrentForwardVector();
            commonHandTargets.stabTarget.localEulerAngles = new Vector3(90, 90, 0);
            return commonHandTargets.stabTarget;
        }

        public void SyncAnimRotation(bool state)
        {
            syncAnimRotation = state;
        }

        /// <summary>
        /// Must run before any method that reads myCharacter. Each call creates a new
        /// CustomHandTarget under HierarchyManager.Targets and replaces the stored reference.
        /// </summary>
        public void Set(Character character)
        {
            myCharacter = character;

            commonHandTargets.customTarget = new GameObject("CustomHandTarget").transform;
            commonHandTargets.customTarget.parent = HierarchyManager.Targets;
        }

        /// <summary>
        /// Each call creates a new EatTarget under the mouth. After LocalReset, the Euler(90, 0,
        /// -90) is multiplied on the right, so it turns the target relative to its own current
        /// rotation.
        /// </summary>
        public void SetEatTarget()
        {
            commonHandTargets.eatTarget = new GameObject("EatTarget").transform;
            commonHandTargets.eatTarget.parent = myCharacter.bodyParts.mouthPos;
            commonHandTargets.eatTarget.LocalReset();

            commonHandTargets.eatTarget.transform.rotation *= Quaternion.Euler(90, 0, -90);
        }

        /// <summary>
        /// Gives each HandSettings its hand bone. SetTarget reads that bone whenever it gets a
        /// non-null target, so this must run after Set and before the first stretch.
        /// </summary>
        public void InitHands()
        {
            rightHandSettings.Init(myCharacter.animController.GetBone(HumanBodyBones.RightHand));
            leftHandSettings.Init(myCharacter.animController.GetBone(HumanBodyBones.LeftHand));
        }

        /// <summary>
        /// Takes the three components of rightHandHoldPos's local position and lays them along the
        /// right hand bone's current axes. Subtracting the result from a target therefore sets the
        /// bone goal back by that offset. Example: local (0.1, 0, 0.05) gives 0.1 along the bone's
        /// right plus 0.05 along its forward.
        /// </summary>
        public Vector3 RightHandConvertedOffset()
        {
            return myCharacter.animController.GetBone(HumanBodyBones.RightHand).right *
                   myCharacter.bodyParts.rightHandHoldPos.localPosition.x +
                   myCharacter.animController.GetBone(HumanBodyBones.RightHand).up *
                   myCharacter.bodyParts.rightHandHoldPos.localPosition.y +
                   myCharacter.animController.GetBone(HumanBodyBones.RightHand).forward *
                   myCharacter.bodyParts.rightHandHoldPos.localPosition.z;
        }

        /// <summary>
        /// Same construction along the left hand bone's axes, with the components read from
        /// rightHandHoldPos.
        /// </summary>
        public Vector3 LeftHandConvertedOffset()
        {
            return myCharacter.animController.GetBone(HumanBodyBones.LeftHand).right *
                   myCharacter.bodyParts.rightHandHoldPos.localPosition.x +
                   myCharacter.animController.GetBone(HumanBodyBones.LeftHand).up *
                   myCharacter.bodyParts.rightHandHoldPos.localPosition.y +
                   myCharacter.animController.GetBone(HumanBodyBones.LeftHand).forward *
                   myCharacter.bodyParts.rightHandHoldPos.localPosition.z;
        }

        /// <summary>
        /// Acts only for layers 0 and 9, and only while the hand is Stretching, Stretched or
        /// Retracting; in None no goal or weight is set here. Both weights are capped at
        /// maxStretchWeight. After any target change that cap is 0.75, so IK pulls at most 75% of
        /// the way, and StretchRightHand later places the bone itself.
        /// </summary>
        void HandleRightHand(int layerIndex)
        {
            if (layerIndex != 9 && layerIndex != 0)
            {
                return;
            }

            if (rightHandState == HandState.Stretching || rightHandState == HandState.Retracting ||
                rightHandState == HandState.Stretched)
            {
                myCharacter.animController.SetIKPosition(AvatarIKGoal.RightHand,
                    rightHandSettings.GetCurrentTargetPosition() - RightHandConvertedOffset());

                //Aim right arm camera direction
                myCharacter.animController.SetIKRotation(AvatarIKGoal.RightHand,
                    rightHandSettings.GetCurrentTargetRotation() * Quaternion.Euler(rightHandOffset));

                myCharacter.animController.SetIKPositionWeight(AvatarIKGoal.RightHand,
                    Mathf.Clamp(rightHandSettings.weight, 0, rightHandSettings.maxStretchWeight));
                myCharacter.animController.SetIKRotationWeight(AvatarIKGoal.RightHand,
                    Mathf.Clamp(rightHandSettings.weight, 0, rightHandSettings.maxStretchWeight));
            }
        }

        /// <summary>
        /// Changes only the weight; state and timer are left as they are. If the hand is Stretching
        /// or Retracting, the next UpdateHand recomputes weight from the timer and overrides this
        /// value.
        /// </summary>
        public void StretchRightHandImmediately()
        {
            rightHandSettings.weight = rightHandSettings.maxStretchWeight;
        }

        /// <summary>
        /// Left counterpart for layers 0 and 12. Its rotation goal has no offset and its weights
        /// are not capped by maxStretchWeight.
        /// </summary>
        void HandleLeftHand(int layerIndex)
        {
            if (layerIndex != 12 && layerIndex != 0)
            {
                return;
            }

            if (leftHandState == HandState.Stretching || leftHandState == HandState.Retracting ||
                leftHandState == HandState.Stretched)
            {
                myCharacter.animController.SetIKPosition(AvatarIKGoal.LeftHand,
                    leftHandSettings.GetCurrentTargetPosition() - LeftHandConvertedOffset());

                myCharacter.animController.SetIKRotation(AvatarIKGoal.LeftHand,
                    leftHandSettings.GetCurrentTargetRotation());

                myCharacter.animController.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandSettings.weight);
                myCharacter.animController.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandSettings.weight);
            }
        }

        public bool LeftHandIsStretched => leftHandState == HandState.Stretched;
        public bool RightHandIsStretched => rightHandState == HandState.Stretched;

        /// <summary>
        /// Acts only on layer 13. The look-at point eases toward a spot 10 units ahead of the head
        /// bone along the camera forward, with a factor of deltaTime*10 (about 0.17 per frame at 60
        /// fps). Weight rises by 1 per second while detection is Detecting, the point is less than
        /// 8 units behind the character on its local z, and no TreeBuff is present. Otherwise it
        /// falls at the same rate.
        /// </summary>
        void HandleHead(int layerIndex)
        {
            if (layerIndex != 13)
            {
                return;
            }

            // A NaN component would carry through every later Lerp, so the point restarts from the
            // world origin.
            if (float.IsNaN(lookAtPosTarget.x))
            {
                lookAtPosTarget = Vector3.zero;
            }

            lookAtPosTarget = Vector3.Lerp(lookAtPosTarget,
                myCharacter.animController.GetBone(HumanBodyBones.Head).position +
                myCharacter.cameras.GetForwardVector() * 10, Time.deltaTime * 10);

            myCharacter.animController.SetLookAtPosition(lookAtPosTarget);

            if (myCharacter.detection.GetDetectionState() == Detection.DetectionState.Detecting &&
                myCharacter.transform.InverseTransformPoint(lookAtPosTarget).z > -8 &&
                !myCharacter.buffManager.ContainsBuff(typeof(TreeBuff)))
            {
                lookAtWeight += Time.deltaTime * 1;
                myCharacter.animController.SetLookAtWeight(lookAtWeight);
            }
            else
            {
                lookAtWeight -= Time.deltaTime * 1;
                myCharacter.animController.SetLookAtWeight(lookAtWeight);
            }

            // Clamped after being applied, so the stored value stays in 0..1 and the next ramp
            // starts from the limit instead of from an accumulated overshoot.
            lookAtWeight = Mathf.Clamp(lookAtWeight, 0, 1f);
        }

        public float lookAtWeight = 0;
        Vector3 lookAtPosTarget;
        public Transform lookAtTargetDebug;

        /// <summary>
        /// Smoothed look-at point. It only moves during layer-13 passes.
        /// </summary>
        public Vector3 GetLookAtPosTarget()
        {
            return lookAtPosTarget;
        }

        /// <summary>
        /// Handles one layer index per call. The bone captures run on every call, and each Handle
        /// and foot method filters by index. The captured hand positions are the animated pose that
        /// the Stretch methods in LateUpdate blend away from. The shoot target is also refreshed on
        /// every pass.
        /// </summary>
        public void OnAnimatorIK(int layerIndex)
        {
            if (!enabled)
            {
                return;
            }

            leftHandStartPos = myCharacter.animController.GetBone(HumanBodyBones.LeftHand).transform.position;
            rightHandStartPos = myCharacter.animController.GetBone(HumanBodyBones.RightHand).transform.position;
            rightHandStartRot = myCharacter.animController.GetBone(HumanBodyBones.RightHand).transform.rotation;

            lowerLeftArmStartRot = myCharacter.animController.GetBone(HumanBodyBones.LeftLowerArm).transform.rotation;
            lowerRightArmStartRot = myCharacter.animController.GetBone(HumanBodyBones.RightLowerArm).transform.rotation;

            HandleRightHand(layerIndex);
            HandleLeftHand(layerIndex);
            HandleHead(layerIndex);

            OnAnimatorIK_RightFoot(layerIndex);
            OnAnimatorIK_LeftFoot(layerIndex);

            UpdateRightHandShootTarget();
        }

        private bool gunPosSet = false;
        Vector3 targetShootPos;
        Quaternion targetShootRot;

        public Vector3 shootRotOffset;
        public Vector3 shootHoldOffset;
        private Vector3 rightHandShootEulerOffset = new Vector3(0, 90, -90);
        public Vector3 shootPosOffset = Vector3.zero;
        public Vector3 rotOffset = Vector3.zero;

        Vector3 leftHandStartPos;
        Vector3 rightHandStartPos;

        Quaternion lowerLeftArmStartRot;
        Quaternion lowerRightArmStartRot;

        Quaternion rightHandStartRot;

        /// <summary>
        /// Places commonHandTargets.rightHandShoot. It runs from every OnAnimatorIK call and again
        /// in LateUpdate. While the character is paused the target keeps its previous pose.
        /// </summary>
        void UpdateRightHandShootTarget()
        {
            if (myCharacter.IsPaused())
            {
                return;
            }
            
            if (myCharacter.inventory.curItem != null)
            {
                if (myCharacter.inventory.curItem is BallBlaster)
                {
                    if (!gunPosSet)
                    {
                        gunPosSet = true;
                    }
                }
                else
                {
                    gunPosSet = false;
                }
            }
            else
            {
                gunPosSet = false;
            }

            // Third person: start at the right shoulder, move along the camera forward by 0.525
            // (Baby) or 0.8, then along the character's right by 0.05 or 0.15, then up by 0.1,
            // because subtracting Vector3.down adds (0, 0.1, 0). shootPosOffset is added in world
            // space here. The shoulder terms cancel inside LookRotation, so the rotation simply
            // looks along the current camera forward.
            if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
                targetShootPos = myCharacter.animController.GetBone(HumanBodyBones.RightShoulder).position +
                                 myCharacter.cameras.GetForwardVector() *
                                 (myCharacter.characterType == CharacterType.Baby ? 0.525f : 0.8f) +
                                 myCharacter.transform.right *
                                 (myCharacter.characterType == CharacterType.Baby ? 0.05f : 0.15f) -
                                 Vector3.down * 0.1f + shootPosOffset;

                targetShootRot = Quaternion.LookRotation(
                                     myCharacter.animController.GetBone(HumanBodyBones.RightShoulder).position +
                                     myCharacter.cameras.GetCurrentForwardVector() * 100 -
                                     myCharacter.animController.GetBone(HumanBodyBones.RightShoulder).position) *
                                 Quaternion.Euler(shootRotOffset);
            }
            else
            {
                // First person: the target sits 0.5 units ahead of the current camera.
                // shootPosOffset is in the camera's local axes here because it is added before
                // TransformPoint.
                targetShootPos = myCharacter.cameras.GetCurrentTransform()
                    .TransformPoint(Vector3.forward * 0.5f + shootPosOffset);
                targetShootRot =
                    myCharacter.cameras.GetCurrentRotation() * Quaternion.Euler(shootRotOffset);
            }

            commonHandTargets.rightHandShoot.position = targetShootPos;
            commonHandTargets.rightHandShoot.rotation = targetShootRot;
        }

        /// <summary>
        /// Places commonHandTargets.drinkTarget only while the current item is a Drinkable;
        /// otherwise the target keeps its last pose.
        /// </summary>
        private void UpdateDrinkTarget()
        {
            {
                if (!myCharacter.inventory.curItem)
                {
                    return;
                }

                if (!(myCharacter.inventory.curItem is Drinkable))
                {
                    return;
                }

                // Third person: from mouthPosChild, move along its -up by (-spout.x + 0.01), plus
                // 0.1 when useDrinkStream is set, then along its right by -spout.y. Example: spout
                // local (-0.05, 0.02, 0) with no stream gives 0.06 along -up and -0.02 along
                // right. The target then faces the mouth, and rotOffset is applied on top.
                if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
                {
                    var spoutLocalPos = (myCharacter.inventory.curItem as Drinkable).spoutPos.localPosition;
                    Vector3 targetPos = myCharacter.bodyParts.mouthPosChild.position +
                                        (-myCharacter.bodyParts.mouthPosChild.up) *
                                        (-spoutLocalPos.x + 0.01f + ((myCharacter.inventory.curItem as Drinkable).useDrinkStream ? 0.1f : 0)) +
                                        myCharacter.bodyParts.mouthPosChild.right * -spoutLocalPos.y;

                    commonHandTargets.drinkTarget.position = targetPos;
                    commonHandTargets.drinkTarget.LookAt(myCharacter.bodyParts.mouthPos);
                    commonHandTargets.drinkTarget.rotation *= Quaternion.Euler(rotOffset);
                }
                else
                {
                    // First person: the same spout-based distance with a 0.05 margin, placed
                    // straight ahead of the camera and facing it.
                    var spoutLocalPos = (myCharacter.inventory.curItem as Drinkable).spoutPos.localPosition;
                    Vector3 targetPos = myCharacter.cameras.GetCurrentPosition() +
                                        myCharacter.cameras.GetCurrentForwardVector() *
                                        (-spoutLocalPos.x + 0.05f + ((myCharacter.inventory.curItem as Drinkable).useDrinkStream ? 0.1f : 0));
                    commonHandTargets.drinkTarget.position = targetPos;
                    commonHandTargets.drinkTarget.LookAt(myCharacter.cameras.GetCurrentTransform());
                    commonHandTargets.drinkTarget.rotation *= Quaternion.Euler(rotOffset);
                }
            }
        }

        /// <summary>
        /// Order matters. UpdateBothHands advances timers using the states and override speeds left
        /// by the previous frame's Specifics calls, so a state requested this frame starts changing
        /// the weight on the next Update.
        /// </summary>
        public void Update()
        {
            UpdateBothHands();
            UpdateRightHandSpecifics();
            UpdateLeftHandSpecifics();
        }


        void UpdateBothHands()
        {
            UpdateHand(ref rightHandState, ref rightHandSettings, rightHandOverrideSpeed);
            UpdateHand(ref leftHandState, ref leftHandSettings, leftHandOverrideSpeed);
        }

        /// <summary>
        /// Advances timer and weight only for a hand that is Stretching or Retracting. Stretching
        /// speed is 4 × character delta time × the target smoothing timer × overrideSpeed, so it
        /// starts at zero right after a target change and then accelerates. Example: with delta
        /// 0.02, override 5 and a smoothing timer of 0.5, timer grows by 0.2 per frame. Weight
        /// equals the timer, and reaching exactly 1 moves the hand to Stretched. The timer carries
        /// across state changes, so an interrupted retract resumes stretching from its current
        /// weight.
        /// </summary>
        void UpdateHand(ref HandState toUpdate, ref HandSettings settingsToUpdate, float overrideSpeed = 1)
        {
            if (toUpdate == HandState.Stretching || toUpdate == HandState.Retracting)
            {
                if (toUpdate == HandState.Stretching)
                {
                    settingsToUpdate.timer += 4 * myCharacter.GetCharacterDeltaTime() * settingsToUpdate.GetLerpTimer() *
                                              overrideSpeed;
                    if (settingsToUpdate.timer > 1)
                    {
                        settingsToUpdate.timer = 1;
                    }

                    settingsToUpdate.weight = Mathf.Lerp(0, 1, settingsToUpdate.timer);
                    if (settingsToUpdate.weight == 1)
                    {
                        // Passes the current target, so SetTarget sees no change and keeps the
                        // smoothing and maxStretchWeight as they are.
                        SetHandState(ref toUpdate, ref settingsToUpdate, HandState.Stretched,
                            settingsToUpdate.GetTarget());
                    }
                }
                else
                {
                    // Retraction ignores overrideSpeed and smoothing: from 1 at delta 0.02 it
                    // takes 13 frames. The timer can drop below zero, but Lerp clamps the weight
                    // to 0, which ends in None and clears the target.
                    if (settingsToUpdate.timer > 0)
                    {
                        settingsToUpdate.timer -= 4 * myCharacter.GetCharacterDeltaTime();
                    }

                    settingsToUpdate.weight = Mathf.Lerp(0, 1, settingsToUpdate.timer);

                    if (settingsToUpdate.weight == 0)
                    {
                        SetHandState(ref toUpdate, ref settingsToUpdate, HandState.None, null);
                    }
                }

                settingsToUpdate.weight = Mathf.Clamp(settingsToUpdate.weight, 0, 1);
            }
        }

        /// <summary>
        /// A request for the state the hand already has returns before the target is touched, so a
        /// new target passed with an unchanged state is dropped. Otherwise the target goes to
        /// SetTarget. Entering Stretched forces weight to 1, and entering None clears the target
        /// even if one was passed. The timer is never reset here.
        /// </summary>
        void SetHandState(ref HandState toSet, ref HandSettings settingsToSet, HandState newState, Transform target)
        {
            if (toSet == newState)
            {
                return;
            }

            toSet = newState;
            settingsToSet.SetTarget(target);
            if (newState == HandState.Stretching)
            {
            }
            else if (newState == HandState.Stretched)
            {
                settingsToSet.weight = 1;
            }
            else if (newState == HandState.Retracting)
            {
            }
            else if (newState == HandState.None)
            {
                settingsToSet.SetTarget(null);
            }
        }

        Vector3 menuOffset = Vector3.zero;

        private bool movingHandToMenuPos;

        /// <summary>
        /// Picks the right hand's next state and target once per frame, by priority: an
        /// interactable with a right-hand target, an inventory slot switch, a pickup, the
        /// right-hand shard, the current item, the vehicle, and finally retraction. Only the first
        /// matching branch acts. Paused or dead characters stop here, after the override speed has
        /// been set.
        /// </summary>
        void UpdateRightHandSpecifics()
        {
            rightHandOverrideSpeed = pickupOverrideSpeed;

            if (myCharacter.IsPaused() || myCharacter.dead)
            {
                return;
            }
            // Target smoothing also advances in StretchRightHand. While the hand has weight, the
            // smoothing timer, and with it the stretch speed, grows twice per frame.
            rightHandSettings.UpdateCurrentTarget();

            // Only the last interactable in the list is considered for stretching.
            if (myCharacter.GetInteractables().Count > 0 && myCharacter.GetInteractables()[myCharacter.GetInteractables().Count - 1].rightHandTarget != null)
            {
                // && binds tighter than ||, so the hand stretches from None, or from Retracting
                // once its weight has fallen to 0.5 or below.
                if (rightHandState == HandState.None || rightHandState == HandState.Retracting && rightHandSettings.weight <= 0.5f)
                {
                    currentInteractableTarget = myCharacter.GetInteractables()[myCharacter.GetInteractables().Count - 1];
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Stretching, currentInteractableTarget.rightHandTarget.transform);
                    myCharacter.animController.SetRightHandClosed(false);
                }
                else
                {
                    // While the left hand is still stretching toward an interactable, the right
                    // hand closes. Otherwise it retracts once the chosen interactable is not the
                    // first in the list and reports InteractState.None.
                    if (leftHandState == HandState.Stretching)
                    {
                        myCharacter.animController.SetRightHandClosed(true);
                    }
                    else if (currentInteractableTarget != null && currentInteractableTarget != myCharacter.GetInteractables()[0] && currentInteractableTarget.GetInteractState() == Interactable.InteractState.None)
                    {
                        if (currentInteractableTarget.rightHandTarget != null)
                        {
                            SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting, currentInteractableTarget.rightHandTarget.transform);
                        }
                        else
                        {
                            SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting, rightHandSettings.GetCurrentTarget());
                        }
                    }
                }

                // Lower-priority branches never run while the last interactable has a right-hand
                // target.
                return;
            }

            // During a slot switch the hand reaches for the pocket if there is anything to put
            // away or take out. If the switch reports Complete in the same call, the later
            // Retracting request wins.
            if (myCharacter.inventory.GetSwitchState() != Inventory.SwitchState.None)
            {
                rightHandOverrideSpeed = pickupOverrideSpeed;

                if (myCharacter.inventory.GetItem(myCharacter.inventory.currentSlot) != null || myCharacter.inventory.curItem != null)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Stretching, myCharacter.bodyParts.pocketTarget);
                }

                if (myCharacter.inventory.GetSwitchState() == Inventory.SwitchState.Complete)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting, rightHandSettings.GetCurrentTarget());
                }
            }
            else if (myCharacter.inventory.GetInventoryState() == Inventory.InventoryState.PickingUp)
            {
                // Shards flagged nextIsLeftHand, and living characters with no CharacterHuggingMe,
                // are left to UpdateLeftHandSpecifics, which accepts exactly those pickups. Every
                // other pickup uses this hand.
                if (myCharacter.inventory.GetCurrentPickup() is Shard && myCharacter.inventory.nextIsLeftHand)
                {
                    return;
                }

                if (myCharacter.inventory.GetCurrentPickup() is Character)
                {
                    var character = myCharacter.inventory.GetCurrentPickup() as Character;
                    if (!(myCharacter.inventory.GetCurrentPickup() as Character).dead && !character.CharacterHuggingMe)
                    {
                        return;
                    }
                }

                rightHandOverrideSpeed = pickupOverrideSpeed;

                // The pickup completes on the first frame the hand is found Stretched: it starts
                // retracting, PickUpCurrent runs and the hand closes. While the hand is Stretching
                // or Retracting, nothing is requested.
                if (rightHandState == HandState.None)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Stretching, myCharacter.inventory.GetCurrentHoldPos());
                    myCharacter.animController.SetRightHandClosed(false);
                }
                else if (rightHandState == HandState.Stretched)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting, null);
                    myCharacter.inventory.PickUpCurrent();

                    myCharacter.animController.SetRightHandClosed(true);
                }
            }
            else if (myCharacter.inventory.rightHandShard)
            {
                // Stretches only while the shard is BeingUsed and has a right-hand target.
                // Otherwise the hand retracts, but only from Stretched, so a stretch in progress
                // finishes first.
                if (myCharacter.inventory.rightHandShard.rightHandTarget != null &&
                    myCharacter.inventory.rightHandShard.GetItemState() == Item.ItemState.BeingUsed)
                {
                    if (rightHandState == HandState.None || rightHandState == HandState.Retracting)
                    {
                        SetHandState(ref rightHandState, ref rightHandSettings, HandState.Stretching, myCharacter.inventory.rightHandShard.rightHandTarget);
                    }
                }
                else if (rightHandState == HandState.Stretched)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting,
                        rightHandSettings.GetCurrentTarget());
                }
            }
            else if (myCharacter.inventory.curItem)
            {
                // Same rule as the shard branch, applied to the current item.
                if (myCharacter.inventory.curItem.rightHandTarget != null && myCharacter.inventory.curItem.GetItemState() == Item.ItemState.BeingUsed)
                {
                    if (rightHandState == HandState.None || rightHandState == HandState.Retracting)
                    {
                        SetHandState(ref rightHandState, ref rightHandSettings, HandState.Stretching, myCharacter.inventory.curItem.rightHandTarget);
                    }
                }
                else if (rightHandState == HandState.Stretched)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting, rightHandSettings.GetCurrentTarget());
                }
            }
            else if (myCharacter.myVehicle != null && myCharacter.myVehicle.rightHandTarget != null)
            {
                // A differing target also triggers the request. It takes effect only if the hand
                // is not already Stretching, because SetHandState ignores a repeated state.
                if (rightHandState == HandState.None || rightHandState == HandState.Retracting || GetRightHandTarget() != myCharacter.myVehicle.rightHandTarget)
                {
                    SetHandState(ref rightHandState, ref rightHandSettings, HandState.Stretching, myCharacter.myVehicle.rightHandTarget);
                }
            }
            else if (rightHandState != HandState.None && rightHandState != HandState.Retracting)
            {
                SetHandState(ref rightHandState, ref rightHandSettings, HandState.Retracting, rightHandSettings.GetCurrentTarget());
            }

            movingHandToMenuPos = false;
        }

        /// <summary>
        /// Zeroing the weight first makes StretchRightHand skip placement at once. The timer is
        /// kept. Nothing happens while the character is paused.
        /// </summary>
        public void ForceNone()
        {
            if (myCharacter.IsPaused())
            {
                return;
            }

            rightHandSettings.weight = 0;
            SetHandState(ref rightHandState, ref rightHandSettings, HandState.None, null);
        }

        /// <summary>
        /// Left-hand counterpart with no slot-switch branch and no pause check; only death stops
        /// it. Held items drive the left hand only when there is no vehicle.
        /// </summary>
        void UpdateLeftHandSpecifics()
        {
            leftHandOverrideSpeed = pickupOverrideSpeed;

            if (myCharacter.dead)
            {
                return;
            }

            leftHandSettings.UpdateCurrentTarget();

            if (myCharacter.GetInteractables().Count > 0 && myCharacter.GetInteractables()[myCharacter.GetInteractables().Count - 1].leftHandTarget != null)
            {
                // Besides the right hand's conditions, the left hand also starts stretching
                // whenever currentInteractableTarget is null.
                if (leftHandState == HandState.None || (leftHandState == HandState.Retracting && leftHandSettings.weight <= 0.5f || currentInteractableTarget == null))
                {
                    currentInteractableTarget = myCharacter.GetInteractables()[myCharacter.GetInteractables().Count - 1];
                    SetHandState(ref leftHandState, ref leftHandSettings, HandState.Stretching, currentInteractableTarget.leftHandTarget.transform);
                    myCharacter.animController.SetLeftHandClosed(false);
                }
                else
                {
                    if (leftHandState == HandState.Stretching)
                    {
                        myCharacter.animController.SetLeftHandClosed(true);
                    }
                    else if (currentInteractableTarget != myCharacter.GetInteractables()[0] && currentInteractableTarget.GetInteractState() == Interactable.InteractState.None)
                    {
                        SetHandState(ref leftHandState, ref leftHandSettings, HandState.Retracting, currentInteractableTarget.leftHandTarget.transform);
                    }
                }

            }
            else if (myCharacter.inventory.GetInventoryState() == Inventory.InventoryState.PickingUp)
            {
                // Only living, unhugged characters and shards flagged nextIsLeftHand are picked up
                // with this hand; every other pickup goes to the right hand.
                if (!(myCharacter.inventory.GetCurrentPickup() is Character || (myCharacter.inventory.GetCurrentPickup() is Shard && myCharacter.inventory.nextIsLeftHand)))
                {
                    return;
                }

                if (myCharacter.inventory.GetCurrentPickup() is Character)
                {
                    var character = myCharacter.inventory.GetCurrentPickup() as Character;
                    if (character.dead ||character.CharacterHuggingMe!=null)
                    {
                        return;
                    }
                }

                leftHandOverrideSpeed = pickupOverrideSpeed;
                leftHandSettings.UpdateCurrentTarget();

                // Unlike the right hand, a Retracting left hand may restart the stretch toward the
                // hold position.
                if (leftHandState == HandState.None || leftHandState == HandState.Retracting)
                {
                    SetHandState(ref leftHandState, ref leftHandSettings, HandState.Stretching, myCharacter.inventory.GetCurrentHoldPos());
                    myCharacter.animController.SetRightHandClosed(false);
                }
                else if (leftHandState == HandState.Stretched)
                {
                    SetHandState(ref leftHandState, ref leftHandSettings, HandState.Retracting, null);
                    myCharacter.inventory.PickUpCurrent();
                    myCharacter.animController.SetRightHandClosed(true);
                }
            }
            else if (myCharacter.inventory.leftHandShard)
            {
                leftHandSettings.UpdateCurrentTarget();
                if (myCharacter.inventory.leftHandShard.rightHandTarget != null && myCharacter.inventory.leftHandShard.GetItemState() == Item.ItemState.BeingUsed)
                {
                    if (leftHandState == HandState.None || leftHandState == HandState.Retracting)
                    {
                        SetHandState(ref leftHandState, ref leftHandSettings, HandState.Stretching, myCharacter.inventory.leftHandShard.rightHandTarget);
                    }
                }
                else if (leftHandState == HandState.Stretched)
                {
                    SetHandState(ref leftHandState, ref leftHandSettings, HandState.Retracting, leftHandSettings.GetCurrentTarget());
                }
            }
            else if (myCharacter.inventory.curItem && myCharacter.myVehicle==null)
            {
                // With a left-hand target the hand stretches and opens, then closes once it is
                // Stretching or Stretched. Items without such a target make the hand retract.
                if (myCharacter.inventory.curItem.leftHandTarget != null)
                {

                    if (leftHandState == HandState.None || leftHandState == HandState.Retracting)
                    {
                        SetHandState(ref leftHandState, ref leftHandSettings, HandState.Stretching, myCharacter.inventory.curItem.leftHandTarget);
                        myCharacter.animController.SetLeftHandClosed(false);
                    }
                    else if (leftHandState == HandState.Stretched || leftHandState==HandState.Stretching)
                    {
                        leftHandSettings.UpdateCurrentTarget();
                        myCharacter.animController.SetLeftHandClosed(true);
                    }
                }
                else if (leftHandState != HandState.None && leftHandState != HandState.Retracting)
                {
                    SetHandState(ref leftHandState, ref leftHandSettings, HandState.Retracting, null);
                }
            }
            else if (myCharacter.myVehicle != null && myCharacter.myVehicle.leftHandTarget!=null)
            {
                // Switching to the vehicle grip clears currentInteractableTarget, which both
                // hands' interactable branches read.
                if (leftHandState == HandState.None || leftHandState == HandState.Retracting||leftHandSettings.GetCurrentTarget()!=myCharacter.myVehicle.leftHandTarget)
                {
                    currentInteractableTarget = null;
                    SetHandState(ref leftHandState, ref leftHandSettings, HandState.Stretching, myCharacter.myVehicle.leftHandTarget);
                }
            }
            else if (leftHandState != HandState.None && leftHandState != HandState.Retracting)
            {
                // With nothing to hold, the hand retracts toward no target. SetTarget keeps the
                // last smoothed pose, so the hand leaves from where it was, and then reopens.
                SetHandState(ref leftHandState, ref leftHandSettings, HandState.Retracting, null);
                currentInteractableTarget = null;
                myCharacter.animController.SetLeftHandClosed(false);
            }
        }

        /// <summary>
        /// Runs after animation, so the bone transforms written by the Stretch methods replace the
        /// animated pose for this frame. The item's PreStretch hook sees the animated hands. The
        /// PostStretch hooks of the item, vehicle and first interactable run after the hands are
        /// placed, and the effector updates last. Dead characters, or those without an
        /// animController, skip targets and stretching but still run the hooks.
        /// </summary>
        private void LateUpdate()
        {
            if (myCharacter.inventory.curItem)
            {
                myCharacter.inventory.curItem.PreStretchLateUpdate();
            }

            if (!myCharacter.dead && myCharacter.animController != null)
            {
                UpdateRightHandShootTarget();
                UpdateDrinkTarget();

                StretchRightHand();
                StretchLeftHand();
            }

            if (myCharacter.inventory.curItem)
            {
                myCharacter.inventory.curItem.PostStretchLateUpdate();
            }

            if (myCharacter.myVehicle)
            {
                myCharacter.myVehicle.PostStretchLateUpdate();
            }

            if (myCharacter.GetInteractables().Count > 0)
            {
                myCharacter.GetInteractables()[0].PostStretchLateUpdate();
            }

            myCharacter.effector.LateUpdate();
        }

        public Vector3 rightHandFinalRotOffset = Vector3.zero;

        /// <summary>
        /// At any positive weight the rotation is set fully to the smoothed target rotation times
        /// rightHandFinalRotOffset. Only the position is blended, from the position captured in
        /// OnAnimatorIK to the target minus the hold offset; at weight 0.25 the bone moves a
        /// quarter of the way.
        /// </summary>
        void StretchRightHand()
        {
            if (rightHandSettings.weight <= 0)
            {
                return;
            }

            rightHandSettings.UpdateCurrentTarget();

            myCharacter.animController.GetBone(HumanBodyBones.RightHand).transform.rotation = (rightHandSettings.GetCurrentTargetRotation() * Quaternion.Euler(rightHandFinalRotOffset));

            myCharacter.animController.GetBone(HumanBodyBones.RightHand)
                .transform.position =
                Vector3.Lerp(rightHandStartPos,
                    rightHandSettings.GetCurrentTargetPosition() - RightHandConvertedOffset(),
                    rightHandSettings.weight);

            // For the ragdoll phone UI target, the bone then snaps onto the target itself, with no
            // hold offset and no weight blend.
            if (rightHandSettings.GetCurrentTarget() == myCharacter.cameras.ragdollPhoneUITarget)
            {
                if (rightHandSettings.weight >= 1)
                {
                    menuTimer += Time.deltaTime * 10;
                }

                myCharacter.animController.GetBone(HumanBodyBones.RightHand).transform.position =
                        rightHandSettings.GetCurrentTargetPosition();
            }
        }

        private float menuTimer = 0;

        /// <summary>
        /// Unlike the right hand, both rotation (from the bone's current rotation, with
        /// leftHandOffset) and position are blended by weight.
        /// </summary>
        void StretchLeftHand()
        {
            if (leftHandSettings.weight <= 0)
            {
                return;
            }

            leftHandSettings.UpdateCurrentTarget();

            myCharacter.animController.GetBone(HumanBodyBones.LeftHand)
                .transform.rotation = Quaternion.Lerp(
                myCharacter.animController.GetBone(HumanBodyBones.LeftHand).transform.rotation,
                leftHandSettings.GetCurrentTargetRotation() * Quaternion.Euler(leftHandOffset), leftHandSettings.weight);

            myCharacter.animController.GetBone(HumanBodyBones.LeftHand)
                .transform.position =
                Vector3.Lerp(leftHandStartPos,
                    leftHandSettings.GetCurrentTargetPosition() - LeftHandConvertedOffset(),
                    leftHandSettings.weight);
        }

        void RotateLeftLowerArm()
        {
            if (leftHandSettings.weight <= 0)
            {
                return;
            }

            myCharacter.animController.GetBone(HumanBodyBones.LeftLowerArm)
                .transform.rotation = Quaternion.Lerp(
                lowerLeftArmStartRot,
                Quaternion.LookRotation(leftHandSettings.GetCurrentTargetPosition() -
                                        myCharacter.animController.GetBone(HumanBodyBones.LeftLowerArm).position) *
                Quaternion.Euler(lowerArmRotOffset),
                leftHandSettings.weight);
        }

        void RotateLeftUpperArm()
        {
            if (leftHandSettings.weight <= 0)
            {
                return;
            }

            myCharacter.animController.GetBone(HumanBodyBones.LeftUpperArm)
                .transform.rotation = Quaternion.Lerp(
                myCharacter.animController.GetBone(HumanBodyBones.LeftUpperArm).transform.rotation,
                Quaternion.LookRotation(leftHandSettings.GetCurrentTargetPosition() -
                                        myCharacter.animController.GetBone(HumanBodyBones.LeftUpperArm).position) *
                Quaternion.Euler(lowerArmRotOffset),
                leftHandSettings.weight);
        }

        void RotateRightLowerArm()
        {
            if (rightHandSettings.weight <= 0)
            {
                return;
            }

            myCharacter.animController.GetBone(HumanBodyBones.RightLowerArm)
                .transform.rotation = Quaternion.Lerp(
                lowerRightArmStartRot,
                Quaternion.LookRotation(rightHandSettings.GetCurrentTargetPosition() -
                                        myCharacter.animController.GetBone(HumanBodyBones.RightLowerArm).position) *
                Quaternion.Euler(lowerArmRotOffset),
                rightHandSettings.weight);
        }

        void RotateRightUpperArm()
        {
            if (rightHandSettings.weight <= 0)
            {
                return;
            }

            myCharacter.animController.GetBone(HumanBodyBones.RightUpperArm)
                .transform.rotation = Quaternion.Lerp(
                myCharacter.animController.GetBone(HumanBodyBones.RightUpperArm).transform.rotation,
                Quaternion.LookRotation(rightHandSettings.GetCurrentTargetPosition() -
                                        myCharacter.animController.GetBone(HumanBodyBones.RightUpperArm).position) *
                Quaternion.Euler(lowerArmRotOffset),
                rightHandSettings.weight);
        }

        Vector3 lowerArmRotOffset = new Vector3(180, 90, -15);

        public HandState GetRightHandState()
        {
            return rightHandState;
        }

        public float GetRightHandWeight()
        {
            return rightHandSettings.weight;
        }


        public Transform GetRightHandTarget()
        {
            return rightHandSettings.GetCurrentTarget();
        }

        public HandState GetLeftHandState()
        {
            return leftHandState;
        }

        public Interactable GetCurrentInteractableTarget()
        {
            return currentInteractableTarget;
        }

        private float rightFootWeight;
        public Transform rightFootTarget;
        public Vector3 rightFootOffset;
        Vector3 rightFootTargetPos;
        Quaternion rightFootTargetRot;

        /// <summary>
        /// Acts on layers 0 and 9. While a target exists, its pose is copied and the weight rises
        /// by 4 per second, reaching full in 0.25 s. Once the target is cleared, the weight fades
        /// at the same rate while the last copied pose stays as the goal, so the foot eases back
        /// from where it was.
        /// </summary>
        public void OnAnimatorIK_RightFoot(int layerIndex)
        {
            if (layerIndex != 9 && layerIndex != 0)
            {
                return;
            }

            if (rightFootTarget)
            {
                rightFootTargetPos = rightFootTarget.position;
                rightFootTargetRot = rightFootTarget.rotation;
                rightFootWeight += Time.deltaTime * 4;
            }
            else
            {
                rightFootWeight -= Time.deltaTime * 4;
            }

            rightFootWeight = Mathf.Clamp(rightFootWeight, 0, 1);

            myCharacter.animController.SetIKPosition(AvatarIKGoal.RightFoot, rightFootTargetPos);

            myCharacter.animController.SetIKRotation(AvatarIKGoal.RightFoot,
                rightFootTargetRot * Quaternion.Euler(rightFootOffset));

            myCharacter.animController.SetIKPositionWeight(AvatarIKGoal.RightFoot, rightFootWeight);
            myCharacter.animController.SetIKRotationWeight(AvatarIKGoal.RightFoot, rightFootWeight);
        }

        /// <summary>
        /// Passing null starts the fade-out rather than releasing the foot at once.
        /// </summary>
        public void SetRightFootTarget(Transform target)
        {
            rightFootTarget = target;
        }

        private float leftFootWeight;
        public Transform leftFootTarget;
        public Vector3 leftFootOffset;
        Vector3 leftFootTargetPos;
        Quaternion leftFootTargetRot;

        /// <summary>
        /// Mirror of the right-foot IK for the left foot, on the same layers.
        /// </summary>
        public void OnAnimatorIK_LeftFoot(int layerIndex)
        {
            if (layerIndex != 9 && layerIndex != 0)
            {
                return;
            }

            if (leftFootTarget)
            {
                leftFootTargetPos = leftFootTarget.position;
                leftFootTargetRot = leftFootTarget.rotation;
                leftFootWeight += Time.deltaTime * 4;
            }
            else
            {
                leftFootWeight -= Time.deltaTime * 4;
            }

            leftFootWeight = Mathf.Clamp(leftFootWeight, 0, 1);

            myCharacter.animController.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootTargetPos);

            myCharacter.animController.SetIKRotation(AvatarIKGoal.LeftFoot,
                leftFootTargetRot * Quaternion.Euler(leftFootOffset));

            myCharacter.animController.SetIKPositionWeight(AvatarIKGoal.LeftFoot, leftFootWeight);
            myCharacter.animController.SetIKRotationWeight(AvatarIKGoal.LeftFoot, leftFootWeight);
        }

        public void SetLeftFootTarget(Transform target)
        {
            leftFootTarget = target;
        }

        /// <summary>
        /// Each hand goes None, Stretching, Stretched, Retracting and back to None. Retracting can
        /// return to Stretching, with the timer continuing from its current value.
        /// </summary>
        public enum HandState
        {
            None,
            Stretching,
            Stretched,
            Retracting
        }

        /// <summary>
        /// Holds one hand's target and a smoothed copy of its pose. IK and the Stretch methods read
        /// the smoothed pose, not the target.
        /// </summary>
        [Serializable]
        public class HandSettings
        {
            private Transform target;

            private Vector3 currentTargetPosition;
            private Quaternion currentTargetRotation;

            /// <summary>
            /// Reset to 0 on each target change and grown by UpdateCurrentTarget. It is both the
            /// smoothing factor and a multiplier on stretch speed in UpdateHand.
            /// </summary>
            private float targetLerpTimer;

            /// <summary>
            /// Starts at 1. Every target change, including a change to null, sets it to 0.75, and
            /// nothing here raises it again. It caps only the right hand's IK weight and
            /// StretchRightHandImmediately.
            /// </summary>
            public float maxStretchWeight = 1;

            /// <summary>
            /// timer is stretch progress and can dip below 0 while retracting. weight follows it,
            /// clamped to 0..1, and is the blend factor every stretch step reads.
            /// </summary>
            public float timer;
            public float weight;

            private Transform hand;

            public void Init(Transform newHand)
            {
                hand = newHand;
            }

            /// <summary>
            /// Ignores a repeat of the same target. A non-null target restarts the smoothed pose
            /// from the hand bone's current pose, so the hand travels from where it is. A null
            /// target leaves the smoothed pose where it was.
            /// </summary>
            public void SetTarget(Transform target)
            {
                if (target == this.target)
                {
                    return;
                }

                this.target = target;
                maxStretchWeight = 0.75f;

                if (target != null)
                {
                    targetLerpTimer = 0;
                    currentTargetPosition = hand.transform.position;
                    currentTargetRotation = hand.transform.rotation;
                }
            }

            /// <summary>
            /// Lerp with a growing factor: at 60 fps the factor rises about 0.067 per call. Once it
            /// reaches 1, after about 0.25 s of calls, the smoothed pose equals the target and then
            /// follows it exactly. Calling this more than once per frame speeds up the approach.
            /// </summary>
            public void UpdateCurrentTarget()
            {
                if (target != null)
                {
                    targetLerpTimer += Time.deltaTime * 4;
                    currentTargetPosition = Vector3.Lerp(currentTargetPosition, target.position,
                        targetLerpTimer);

                    currentTargetRotation = Quaternion.Lerp(currentTargetRotation, target.rotation,
                        targetLerpTimer);
                }
            }

            public float GetLerpTimer()
            {
                return targetLerpTimer;
            }


            public Transform GetCurrentTarget()
            {
                return target;
            }

            public Vector3 GetCurrentTargetPosition()
            {
                return currentTargetPosition;
            }

            public Quaternion GetCurrentTargetRotation()
            {
                return currentTargetRotation;
            }

            public Transform GetTarget()
            {
                return target;
            }
        }


        [Serializable]
        public class BodyPartTargets
        {
            public Transform rightHand;
            public Transform leftHand;
            public Transform neck;
            public Transform head;
            public Transform spine;
        }

        Vector3 ConvertPos(Vector3 pos)
        {
            return new Vector3(0, pos.x, pos.y);
        }

        /// <summary>
        /// The value is copied into both hands' override speeds every frame, and it scales
        /// stretching only, not retracting.
        /// </summary>
        public void SetRightHandPickupOverrideSpeed(float newSpeed)
        {
            pickupOverrideSpeed = newSpeed;
        }

        public float GetRightHandPickupOverrideSpeed()
        {
            return pickupOverrideSpeed;
        }

        /// <summary>
        /// Writer and reader must use the same order: camera forward vector first, animator speed
        /// second. The receiving copy applies the forward vector through SetNetworkedForwardVector.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(myCharacter.cameras.GetForwardVector());
                stream.SendNext(myCharacter.animController.GetAnimatorSpeed());
            }
            else
            {
                var targetRotation = (Vector3)stream.ReceiveNext();

                myCharacter.cameras.SetNetworkedForwardVector(targetRotation);
                myCharacter.animController.ReceivedNetworkSpeed((float)stream.ReceiveNext());
            }
        }
    }
}
