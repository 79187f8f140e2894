/*
 * A networked, rideable object that seats a character and runs an enter, control and exit state
 * machine. Interact claims the character, detaches it from any previous vehicle and moves to
 * Controlled or Entering. Each frame, StateControllerUpdate runs the current state's hook and
 * polls its exit condition. SetVehicleState then runs the old state's Exit hook followed by the
 * new state's Enter hook. Subclasses customise behaviour through these virtual hooks. Over Photon,
 * the owner writes the rider's view ID and pose, and other clients repeat entry or exit from that
 * ID and lerp toward the received pose.
 */
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using RootMotion.Dynamics;
using System;
using UnityEngine;

namespace WELVEREN
{
    public class Vehicle : WELVERENObject
    {
        /// <summary>
        /// Owner leaves the rigidbody's kinematic flag to other code, and the other two values
        /// force it every frame in UpdateRigidbody.
        /// </summary>
        public enum RigidbodyControl
        {
            Owner,
            AlwaysKinematic,
            AlwaysNonKinematic
        }

        public static string TAG_VEHICLE = "Vehicle";

        /// <summary>
        /// The transform the rider is parented to while Controlled; ChooseSeat can swap it for the
        /// baby or daddy seat.
        /// </summary>
        [Header("Setup"), SerializeField, Foldout("Vehicle Properties", false)] protected Transform seat;
        [Tooltip("Set this to move the player away from the vehicle on exit. Relative to seat transform"), Foldout("Vehicle Properties", false), SerializeField]
        private Vector3 exitOffset;
        /// <summary>
        /// ControlImmediately skips the Entering state, and ExitImmediately skips the Exiting
        /// state.
        /// </summary>
        [Foldout("Vehicle Properties", false)] public bool ControlImmediately = true;
        [Foldout("Vehicle Properties", false)] public bool ExitImmediately = true;
        [Foldout("Vehicle Properties", false)] public bool allowItemUse = true;
        [Foldout("Vehicle Properties", false)] public bool allowDetection = true;
        [Foldout("Vehicle Properties", false)] public bool allowCharacterToBeDetected = true;

        [Header("IK Targets"), Foldout("Vehicle Properties", false)] public Transform rightHandTarget;
        [Foldout("Vehicle Properties", false)] public Transform leftHandTarget;
        [Foldout("Vehicle Properties", false)] public Transform rightFootTarget;
        [Foldout("Vehicle Properties", false)] public Transform leftFootTarget;

        /// <summary>
        /// These three flags are reapplied every frame during Entering and Controlled, so anything
        /// else re-enabling the parts is overridden, and they are undone in EnterNoneState or
        /// ExitControllingState.
        /// </summary>
        [Header("Character Control"), Foldout("Vehicle Properties", false)] public bool deactivateCharacterColliders = false;
        [Foldout("Vehicle Properties", false)] public bool deactivateCharacterTriggers = false;
        [Foldout("Vehicle Properties", false)] public bool deactivateRagdollColliders = true;
        [Foldout("Vehicle Properties", false)] public PuppetMaster.Mode puppetMasterMode = PuppetMaster.Mode.Kinematic;
        [Foldout("Vehicle Properties", false), SerializeField] private bool allowBabyToBeRemoved = true;
        public bool AllowBabyToBeRemoved { get { return allowBabyToBeRemoved; } }
        [Foldout("Vehicle Properties", false)] public bool allowMovementAnimation = false;
        [Foldout("Vehicle Properties", false)] public bool AllowBasicRagdollPlay;
        [Foldout("Vehicle Properties", false)] public bool forceThirdPerson = true;
        [Header("Stance"), Foldout("Vehicle Properties", false)] public bool useTargetStance = false;
        [Foldout("Vehicle Properties", false)] public Stance.StanceState targetStance;

        [Header("Camera"), Foldout("Vehicle Properties", false)] public MouseLook.MouseLookState targetMouseLookState;
        [Foldout("Vehicle Properties", false)] public bool centerThirdPersonCamera = false;
        [Foldout("Vehicle Properties", false)] public float addedZoomDistance = 0;
        [Foldout("Vehicle Properties", false)] public Transform OVERRIDEthirdPersonYPoint;
        [Foldout("Vehicle Properties", false)] public bool LerpToOverride;
        [Foldout("Vehicle Properties", false)] public Transform OVERRIDEALL;
        /// <summary>
        /// Returns the negated setting: an addedZoomDistance of 2 yields -2.
        /// </summary>
        public float AddedZoomDistance { get { return -addedZoomDistance; } }

        /// <summary>
        /// Entering ends once Time.time reaches entry time plus this value, and UpdateEnteringState
        /// divides by it to get the lerp fraction.
        /// </summary>
        [Header("Enter State"), Foldout("Vehicle Properties", false)] public float enterTransitionTime = 0.15f;
        /// <summary>
        /// When set, this is fired as an animator trigger on entry, and LeaveSeat is called on
        /// exit.
        /// </summary>
        [Foldout("Vehicle Properties", false)] public string seatPosAnimationName = "";

        /// <summary>
        /// ChooseSeat uses these per character type and falls back to defaultSeat.
        /// </summary>
        [Header("Additional"), Tooltip("Optional: Set this to use a specific seat for the daddy"), SerializeField, Foldout("Vehicle Properties", false)] protected Transform daddySeat;
        [Foldout("Vehicle Properties", false), SerializeField, Tooltip("Optional: Set this to use a specific seat for the baby")] protected Transform babySeat;
        [Foldout("Vehicle Properties", false)] public RigidbodyControl rbControl = RigidbodyControl.Owner;
        [Foldout("Vehicle Properties", false)] public bool AllowClimbToExit = false;
        /// <summary>
        /// Start copies its localPosition into Rigidbody.centerOfMass, which is measured in the
        /// rigidbody's local space; this is why it must be a direct child.
        /// </summary>
        [Tooltip("This object should be a direct child"), Foldout("Vehicle Properties", false)] public Transform centerOfMassOverride;

        [Header("On Screen Controls"), Foldout("Vehicle Properties", false), SerializeField]
        protected GameControlSprite.Control[] vehicleControls = new GameControlSprite.Control[1] { GameControlSprite.Control.Jump };
        [SerializeField, Foldout("Vehicle Properties", false)]
        protected string[] vehicleMessages = new string[1] { "Exit " };

        /// <summary>
        /// lastCharacter cannot detect the vehicle again until this many seconds after
        /// lastEnterTime. For example, an exit at t=10 allows detection again from t=10.2.
        /// </summary>
        [SerializeField, Foldout("Vehicle Properties", false)]
        protected float reEnterCooldown = 0.2f;
        /// <summary>
        /// When set, FixedUpdate forces an immediate exit on the rider's owning client once the
        /// rider is dead.
        /// </summary>
        [Foldout("Vehicle Properties", false)]
        public bool freeOnDeath = true;
        [Foldout("Vehicle Properties", false)]
        public bool stopRagdollOnInteract = true;

        /// <summary>
        /// These flags decide which fields WriteStream sends and ReadStream expects, so both ends
        /// must hold the same values or the stream is read out of order.
        /// </summary>
        [SerializeField, Foldout("Vehicle Networking", false)]
        private bool PositionSync = true;
        [Foldout("Vehicle Networking", false), SerializeField]
        private bool RotationSync = true;

        private string inVehicle = "InVehicle";
        /// <summary>
        /// Per-second smoothing factors: at 60 fps, 5/60 moves about 8% of the remaining gap each
        /// frame.
        /// </summary>
        private static float PositionLerpSpeed = 5f;
        private static float RotationLerpSpeed = 5f;
        /// <summary>
        /// In degrees; a rotation error at or below this is left uncorrected.
        /// </summary>
        private static float lerpRotErrorTolerance = 5f;

        /// <summary>
        /// Set in ExitControllingState and cleared by UpdateNoneState once its timer passes 0.25 s.
        /// </summary>
        private bool reactivateLastCharacterRagdollCollisions;
        private float reactivateLastCharacterRagdollCollisionsTimer;

        protected Character lastCharacter;
        protected GameControlSprite.Control[] dynamicControls;
        protected string[] dynamicMessages;
        /// <summary>
        /// The current rider, which is null while the vehicle is idle; lastCharacter keeps whoever
        /// rode last.
        /// </summary>
        [Foldout("Vehicle Debug", false), SerializeField] protected Character myCharacter;
        private PuppetMaster.Mode startpuppetMasterMode;
        /// <summary>
        /// Stamped in EnterNoneState, so it holds the time of the last return to None; the re-entry
        /// cooldown measures from it.
        /// </summary>
        protected float lastEnterTime;
        protected float enterCompleteTime;
        private float startDis;
        /// <summary>
        /// The rider's pose when Entering began, used as the start of the seat lerp.
        /// </summary>
        protected Vector3 enterPos;
        [Foldout("Vehicle Debug", false), SerializeField] private VehicleState vehicleState = VehicleState.None;
        /// <summary>
        /// The respawn point that CheckFallOutOfMap uses.
        /// </summary>
        private Vector3 initialPosition;
        protected Quaternion enterRot;
        protected float enterEnteredStateTime;
        private Vector3 networkVelocity;
        private Vector3 networkAngularVelocity;
        /// <summary>
        /// The seat as configured, captured in Awake before ChooseSeat can replace it.
        /// </summary>
        private Transform defaultSeat;
        public bool ShouldForceThirdPerson()
        {
            return forceThirdPerson;
        }

        /// <summary>
        /// Registers for network sync and captures the spawn position and default seat before
        /// anything can move or replace them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            AddObservedComponents();
            initialPosition = transform.position;
            defaultSeat = seat;
        }

        protected override void Start()
        {
            base.Start();

            if(allowMovementAnimation)
            {
                Debug.Log("ERROR ERROR! Only the Pentababy should have allowMovementAnimation enabled!");
            }

            // Seeding the network pose with the current transform keeps non-owners from lerping
            // toward the origin before the first packet arrives.
            NetworkPosition = transform.position;
            NetworkRotation = transform.rotation;

            SetDetectedControls(new GameControlSprite.Control[1]);
            SetDetectedMessages(new string[] { "Enter " });
            if (phoView != null)
            {
                phoView.ObservedComponents.Contains(this);
                // Takeover lets another client claim this view without the owner's approval, which
                // the rider's client depends on when it requests the view in Interact.
                phoView.OwnershipTransfer = OwnershipOption.Takeover;
            }
            if (centerOfMassOverride)
            {
                GetRigidbody().centerOfMass = centerOfMassOverride.localPosition;
            }
            InitializeVehicleControls();
            InitializeDetectedMessages();
        }


        /// <summary>
        /// Does nothing while idle. Only the client owning the rider checks the fall-out-of-map and
        /// death rules, and a forced exit on death returns before VehicleFixedUpdate.
        /// </summary>
        private void FixedUpdate()
        {
            if (vehicleState == VehicleState.None)
                return;
            StateControllerFixedUpdate();
            if (myCharacter && myCharacter.phoView.IsMine)
            {
                CheckFallOutOfMap();
                if(myCharacter.dead)
                {
                    if(freeOnDeath)
                    {
                        ExitVehicle(true);
                        return;
                    }
                }
            }
            VehicleFixedUpdate();
        }

        /// <summary>
        /// The state machine runs even in None so that UpdateNoneState can restore collisions.
        /// Rigidbody enforcement and network smoothing follow, with smoothing told whether this
        /// client owns the view.
        /// </summary>
        private void Update()
        {
            StateControllerUpdate();
            UpdateRigidbody();
            VehicleUpdate(phoView.IsMine);
        }

        protected virtual void LateUpdate()
        {
            VehicleLateUpdate();
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which tags the
        /// object as a vehicle.
        /// </summary>
        void Reset()
        {
            gameObject.tag = TAG_VEHICLE;
        }

        /// <summary>
        /// Below y = -5 the vehicle stops and teleports back to its spawn point. This only runs
        /// while occupied and on the rider's owning client.
        /// </summary>
        protected virtual void CheckFallOutOfMap()
        {
            if (transform.position.y < -5)
            {
                GetRigidbody().velocity = Vector3.zero;
                transform.position = initialPosition;
            }
        }

        /// <summary>
        /// Checks are made in order: the rider itself, dead characters, a baby facing an occupied
        /// vehicle, the last rider within reEnterCooldown, and daddy or baby when disallowed all
        /// fail. Anything else is decided by the base class.
        /// </summary>
        public override bool IsDetectableByCharacter(Character detector)
        {
            if(detector == GetCharacter())
            {
                return false;
            }
            if (detector.dead)
            {
                return false;
            }
            if (myCharacter != null && detector.characterType == CharacterType.Baby)
                return false;
            if(detector == lastCharacter && Time.time - lastEnterTime < reEnterCooldown)
            {
                return false;
            }
            if (!dadUsable && detector.characterType == CharacterType.Daddy)
                return false;
            if (!babyUsable && detector.characterType == CharacterType.Baby)
                return false;
            return base.IsDetectableByCharacter(detector);
        }

        /// <summary>
        /// The press is ignored while the vehicle is not idle, or when the character's item state
        /// is Undetectable.
        /// </summary>
        public override void InteractButtonDown(Character c, bool held = false)
        {
            if (vehicleState != VehicleState.None)
                return;
            if (c.GetItemState() == Item.ItemState.Undetectable)
                return;
            
            base.InteractButtonDown(c);
        }

        /// <summary>
        /// Set only in ExitExitingState, so an immediate exit that skips Exiting leaves the
        /// previous value in place.
        /// </summary>
        protected Vector3 exitForce
        {
            get;
            private set;
        }

        /// <summary>
        /// Claims the character as rider. This only works from the idle state and only for a
        /// character whose item state is Detectable.
        /// </summary>
        public override void Interact(Character character)
        {
            if (vehicleState != VehicleState.None)
                return;
            if (character.GetItemState() != Item.ItemState.Detectable)
                return;

            myCharacter = character;
            lastCharacter = myCharacter;
            // The previous vehicle is forced straight to None, and its EnterNoneState clears
            // myVehicle before it is set to this vehicle.
            if (myCharacter.myVehicle)
            {
                myCharacter.myVehicle.ExitVehicle(true);
            }
            myCharacter.myVehicle = this;

            if (!allowMovementAnimation)
            {
                myCharacter.animController.SetBool(inVehicle, true);
            }
            if(stopRagdollOnInteract)
            {
                myCharacter.ragdoll.ActiveStop();
            }
            myCharacter.colliders.Deactivate();
            // Only the rider's own client requests the view, which makes it the owner that writes
            // the stream.
            if(myCharacter.phoView.IsMine && !phoView.IsMine)
            {
                RequestPhotonView();
            }
            // ChooseSeat is called here because EnterEnteringState, which normally picks the seat,
            // is skipped.
            if (ControlImmediately)
            {
                ChooseSeat();
                SetVehicleState(VehicleState.Controlled, character);
            }
            else
            {
                SetVehicleState(VehicleState.Entering, character);
            }
        }

        /// <summary>
        /// Parents the vehicle under the current room's vehicle container, falls back to the map's,
        /// and logs an error when neither exists.
        /// </summary>
        public override void SetRoomAsParent()
        {
            if(currentRoom != null)
            {
                transform.parent = currentRoom.VehicleParent;
            }
            else if(Map.instance)
            {
                transform.parent = Map.instance.VehicleParent;
            }
            else
            {
                Debug.LogError("There is no room, or map instance in the scene.");
            }
        }

        protected virtual void UpdateRigidbody()
        {
            if(rbControl != RigidbodyControl.Owner)
            {
                if(rbControl == RigidbodyControl.AlwaysKinematic)
                {
                    SetKinematic(true);
                }
                else if(rbControl == RigidbodyControl.AlwaysNonKinematic)
                {
                    SetKinematic(false);
                }
            }
        }


        /// <summary>
        /// Acts on the current rider. If the vehicle is already idle, SetVehicleState returns
        /// early. An immediate exit from Controlled runs ExitControllingState then EnterNoneState,
        /// skipping Exiting and the exitForce update.
        /// </summary>
        public virtual void ExitVehicle(bool forceExitImmediately = false)
        {
            if (ExitImmediately || forceExitImmediately)
                SetVehicleState(VehicleState.None, myCharacter);
            else
                SetVehicleState(VehicleState.Exiting, myCharacter);
        }

        public Character Character
        {
            get
            {
                return myCharacter;
            }
        }

        public Character GetCharacter()
        {
            return myCharacter;
        }
        /// <summary>
        /// The base version yields a zero vector.
        /// </summary>
        public virtual Vector3 GetExitForce()
        {
            return transform.TransformDirection(Vector3.zero);
        }

        public GameControlSprite.Control[] GetVehicleControls()
        {
            return vehicleControls;
        }
        /// <summary>
        /// Returns a copy, so callers can change it without touching vehicleMessages;
        /// GetVehicleControls, by contrast, returns the array itself.
        /// </summary>
        public string[] GetVehicleMessages()
        {
            var messages = new string[vehicleMessages.Length];
            for (int i = 0; i < messages.Length; i++)
            {
                messages[i] = vehicleMessages[i];
            }
            return messages;
        }
        public GameControlSprite.Control[] GetDynamicControls()
        {
            return dynamicControls;
        }
        public string[] GetDynamicMessages()
        {
            var messages = new string[dynamicMessages.Length];
            for (int i = 0; i < messages.Length; i++)
            {
                messages[i] = dynamicMessages[i];
            }
            return messages;
        }

        /// <summary>
        /// The base version only smooths the network pose, so overrides that skip calling it lose
        /// that smoothing.
        /// </summary>
        protected virtual void VehicleUpdate(bool isMine)
        {
            UpdateNetworkedPosition(isMine);
            UpdateNetworkedRotation(isMine);
        }
        protected virtual void VehicleFixedUpdate()
        {

        }
        protected virtual void VehicleLateUpdate()
        {

        }

        /// <summary>
        /// Undoes the rider setup and stamps the time the cooldown counts from.
        /// </summary>
        protected virtual void EnterNoneState()
        {
            if (myCharacter)
            {
                lastEnterTime = Time.time;
                myCharacter.myVehicle = null;
                myCharacter.controls.ResetDropButtonDown();
                myCharacter.lastVehicle = this;
                myCharacter.animController.SetBool(inVehicle, false);
                // The mouse-look override is cleared only if it is still this vehicle's, so an
                // override set elsewhere survives.
                if (myCharacter.mLook.TOTALOVERRIDEPOINT_GET  == OVERRIDEALL)
                {
                    myCharacter.mLook.ForceOverridePoint(null);
                }
                if (deactivateCharacterColliders)
                {
                    myCharacter.colliders.Activate();
                }
                if (deactivateCharacterTriggers)
                {
                    myCharacter.stance.standingTrigger.gameObject.SetActive(true);
                    myCharacter.stance.proningTrigger.gameObject.SetActive(true);
                    myCharacter.SetDetectionCollidersActive(true);
                }
                // Cleared last because every step above reads it.
                myCharacter = null;
            }
        }
        /// <summary>
        /// The collision ignore set in ExitControllingState lasts until the timer, advanced by
        /// frame time while idle, passes 0.25 s; at 60 fps that is about 16 frames.
        /// </summary>
        protected virtual void UpdateNoneState()
        {
            if (reactivateLastCharacterRagdollCollisions && lastCharacter)
            {
                if (reactivateLastCharacterRagdollCollisionsTimer > 0.25f)
                {
                    reactivateLastCharacterRagdollCollisions = false;
                    reactivateLastCharacterRagdollCollisionsTimer = 0;
                    lastCharacter.ragdoll.ragdollColliders.IgnoreColliders(colliders.colliders, false);
                    lastCharacter.colliders.colliders.IgnoreColliders(colliders.colliders, false);
                }
                else
                {
                    reactivateLastCharacterRagdollCollisionsTimer += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Picks the seat and records the start pose and deadline for the seat lerp.
        /// </summary>
        protected virtual void EnterEnteringState()
        {
            ChooseSeat();

            enterCompleteTime = Time.time + enterTransitionTime;
            enterEnteredStateTime = Time.time;
            enterPos = myCharacter.transform.position;
            enterRot = myCharacter.transform.rotation;
            if(seatPosAnimationName != string.Empty)
            {
                myCharacter.animController.SetTrigger(seatPosAnimationName);
            }
        }
        private void ChooseSeat()
        {
            // The type-specific seat is used for this rider only; others get the configured seat,
            // or the one a subclass chose before calling the base entry.
            if (seat == babySeat || seat == daddySeat)
            {
                seat = defaultSeat;
            }
            if ((myCharacter.characterType == CharacterType.Baby) && babySeat != null)
            {
                seat = babySeat;
            }
            if ((myCharacter.characterType == CharacterType.Daddy) && daddySeat != null)
            {
                seat = daddySeat;
            }
        }
        protected virtual void UpdateEnteringState()
        {

            if (seat != null)
            {
                // The fraction is elapsed / enterTransitionTime: with 0.15 s and 0.075 s elapsed
                // the rider is halfway. Lerp clamps the fraction at 1, so the rider stays on the
                // seat afterwards.
                myCharacter.transform.position = Vector3.Lerp(enterPos, seat.position, (Time.time - enterEnteredStateTime) / enterTransitionTime);
                myCharacter.transform.rotation = Quaternion.Lerp(enterRot, seat.rotation, (Time.time - enterEnteredStateTime) / enterTransitionTime);
            }
            if (deactivateCharacterColliders)
            {
                myCharacter.colliders.Deactivate();
            }
            if (deactivateCharacterTriggers)
            {
                myCharacter.stance.standingTrigger.gameObject.SetActive(false);
                myCharacter.stance.proningTrigger.gameObject.SetActive(false);
                myCharacter.SetDetectionCollidersActive(false);
            }
        }
        protected virtual void FixedUpdateEnteringState()
        {

        }
        protected virtual void ExitEnteringState()
        {

        }
        protected virtual bool ExitEnteringStateCondition()
        {
            return Time.time >= enterCompleteTime;
        }

        /// <summary>
        /// Snaps the rider onto the seat by parenting and zeroing its local pose, finishing any
        /// Entering lerp. Colliders are deactivated here whatever deactivateCharacterColliders
        /// says.
        /// </summary>
        protected virtual void EnterControllingState()
        {
            myCharacter.colliders.Deactivate();
            myCharacter.transform.transform.parent = seat;
            myCharacter.transform.localPosition = Vector3.zero;
            myCharacter.transform.localRotation = Quaternion.identity;
        }
        protected virtual void UpdateControllingState()
        {
            if (deactivateCharacterColliders)
            {
                myCharacter.colliders.Deactivate();
            }
            if (deactivateCharacterTriggers)
            {
                myCharacter.stance.standingTrigger.gameObject.SetActive(false);
                myCharacter.stance.proningTrigger.gameObject.SetActive(false);
                myCharacter.SetDetectionCollidersActive(false);
            }

            // A ragdolling rider is thrown out unless AllowBasicRagdollPlay is set.
            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling && !AllowBasicRagdollPlay)
            {
                ExitVehicle(true);
            }

        }
        protected virtual void FixedUpdateControllingState()
        {

        }
        /// <summary>
        /// Collisions between the rider and the vehicle are ignored before the rider is moved to
        /// the exit point; UpdateNoneState restores them later.
        /// </summary>
        protected virtual void ExitControllingState()
        {
            myCharacter.ragdoll.ragdollColliders.IgnoreColliders(colliders.colliders, true);
            myCharacter.colliders.colliders.IgnoreColliders(colliders.colliders, true);
            reactivateLastCharacterRagdollCollisions = true;
            if (deactivateRagdollColliders)
            {
                myCharacter.ragdoll.puppetMaster.gameObject.SetActive(true);
                myCharacter.bodyParts.ragdollRoot.gameObject.SetActive(true);
            }
            if(seatPosAnimationName != string.Empty)
            {
               myCharacter.animController.LeaveSeat();
            }
            // The rider is moved out of the seat hierarchy and placed at exitOffset, converted
            // from the seat's local space.
            myCharacter.transform.transform.parent = HierarchyManager.PlayerObjects;
            myCharacter.transform.position = seat.TransformPoint(exitOffset);
            myCharacter.ragdoll.SetRagdollCollidersActive(true);
            myCharacter.colliders.Activate();
            // Keeps only yaw so the rider stands upright: Euler angles (30, 90, 10) become (0, 90,
            // 0).
            myCharacter.transform.localEulerAngles = new Vector3(0, myCharacter.transform.localEulerAngles.y, 0);
        }
        /// <summary>
        /// The jump button, checked only on the rider's owning client.
        /// </summary>
        protected virtual bool ExitControllingStateCondition()
        {
            return myCharacter.controls.jumpButtonDown;
        }

        protected virtual void EnterExitingState()
        {

        }
        protected virtual void UpdateExitingState()
        {
          
        }
        /// <summary>
        /// Computes exitForce; since the base ExitExitingStateCondition is always true, the base
        /// Exiting state lasts a single frame.
        /// </summary>
        protected virtual void ExitExitingState()
        {
            exitForce = GetExitForce();
        }
        protected virtual bool ExitExitingStateCondition()
        {
            return true;
        }

        /// <summary>
        /// Each branch runs its Update hook and then checks its exit condition, so the new state's
        /// Update first runs on the next frame. Leaving Controlled is checked only on the rider's
        /// client; other clients follow through ReadStream.
        /// </summary>
        private void StateControllerUpdate()
        {
            if (vehicleState == VehicleState.None)
            {
                UpdateNoneState();
            }
            else if (vehicleState == VehicleState.Entering)
            {
                UpdateEnteringState();
                if (ExitEnteringStateCondition())
                {
                    SetVehicleState(VehicleState.Controlled, myCharacter);
                }
            }
            else if (vehicleState == VehicleState.Controlled)
            {
                UpdateControllingState();
                if (myCharacter != null && myCharacter.phoView.IsMine && ExitControllingStateCondition())
                {
                    ExitVehicle();
                }
            }
            else if (vehicleState == VehicleState.Exiting)
            {
                UpdateExitingState();
                if (ExitExitingStateCondition())
                {
                    SetVehicleState(VehicleState.None, myCharacter);
                }
            }
        }
        /// <summary>
        /// Only Controlled has a fixed-step hook here.
        /// </summary>
        private void StateControllerFixedUpdate()
        {
            if (vehicleState == VehicleState.None)
            {
            }
            else if (vehicleState == VehicleState.Controlled)
            {
                FixedUpdateControllingState();
            }
        }
        public VehicleState GetVehicleState()
        {
            return vehicleState;
        }
        public enum VehicleState
        {
            None,
            Entering,
            Controlled,
            Exiting,
            LockedIn,
            Removing,
        }
        /// <summary>
        /// Setting the current state again is a no-op. Otherwise the old state's Exit hook runs
        /// first, then the field is updated, so Enter hooks see the new state.
        /// </summary>
        private void SetVehicleState(VehicleState vehicleState, Character c)
        {
            if (vehicleState == this.vehicleState)
                return;

            ExitCurrentState();
            this.vehicleState = vehicleState;
            if (vehicleState == VehicleState.Entering)
            {
                EnterEnteringState();
            }
            else if (vehicleState == VehicleState.Controlled)
            {
                EnterControllingState();
            }
            else if (vehicleState == VehicleState.Exiting)
            {
                EnterExitingState();
            }
            else if (vehicleState == VehicleState.None)
            {
                EnterNoneState();
            }
        }
        /// <summary>
        /// None has no exit hook.
        /// </summary>
        private void ExitCurrentState()
        {
            if (vehicleState == VehicleState.Entering)
            {
                ExitEnteringState();
            }
            else if (vehicleState == VehicleState.Controlled)
            {
                ExitControllingState();
            }
            else if (vehicleState == VehicleState.Exiting)
            {
                ExitExitingState();
            }
        }

        /// <summary>
        /// Networking
        /// </summary>
        protected Vector3 NetworkPosition { get; private set; }
        protected Quaternion NetworkRotation { get; private set; }
        /// <summary>
        /// Adds this component to the observed list once, with unreliable on-change sync, and
        /// registers for Photon callbacks; OnDisable removes that registration.
        /// </summary>
        protected virtual void AddObservedComponents()
        {
            if (!phoView.ObservedComponents.Contains(this))
            {
                phoView.ObservedComponents.Add(this);
                phoView.Synchronization = ViewSynchronization.UnreliableOnChange;
            }
            phoView.AddCallbackTarget(this);
        }

        public void OnDisable()
        {
            phoView.RemoveCallbackTarget(this);
        }


        /// <summary>
        /// The stream layout is: base data, the rider's view ID or -1, then position, velocity and
        /// angular velocity if PositionSync is set, then rotation if RotationSync is set.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            //we are the owner writing info for how to sync
            base.WriteStream(stream);

            if(myCharacter != null)
            {
                stream.SendNext(myCharacter.phoView.ViewID);
            }
            else
            {
                stream.SendNext(-1);
            }

            if (PositionSync)
            {
                stream.SendNext(transform.position);
                stream.SendNext(GetRigidbody().velocity);
                stream.SendNext(GetRigidbody().angularVelocity);
            }
            if (RotationSync)
            {
                stream.SendNext(transform.rotation);
            }
        }

        /// <summary>
        /// Must read fields in exactly the order WriteStream wrote them.
        /// </summary>
        protected override void ReadStream(PhotonStream stream)
        {
            //we are not the owner reading how to sync

            base.ReadStream(stream);

            int viewID = (int)stream.ReceiveNext();

            // -1 means no rider, so a local rider leaves through the normal exit path. A different
            // ID forces the current rider out before seating the new one. An ID with no local
            // rider seats that character, and a matching ID changes nothing.
            if(viewID == -1)
            {
                if (myCharacter != null)
                {
                    ExitVehicle();
                }
            }
            else if (myCharacter != null && viewID != myCharacter.phoView.ViewID)
            {
                ExitVehicle(true);
                Interact(PhotonView.Find(viewID).GetComponent<Character>());
            }
            else if(myCharacter == null)       
            {
                Interact(PhotonView.Find(viewID).GetComponent<Character>());
            }

            if (PositionSync)
            {
                NetworkPosition = (Vector3)stream.ReceiveNext();
                networkVelocity = (Vector3)stream.ReceiveNext();
                networkAngularVelocity = (Vector3)stream.ReceiveNext();
            }
            if (RotationSync)
            {
                NetworkRotation = (Quaternion)stream.ReceiveNext();
            }
        }
        /// <summary>
        /// On connected non-owners only, the position is smoothed toward the received one: with a 1
        /// m gap at 60 fps it moves about 0.083 m this frame.
        /// </summary>
        protected virtual void UpdateNetworkedPosition(bool isMine)
        {
            if (!PhotonNetwork.IsConnected)
                return;
            if (isMine || !PositionSync)
                return;
            transform.position = Vector3.Lerp(transform.position, NetworkPosition, Time.deltaTime * PositionLerpSpeed);

        }
        protected virtual void UpdateNetworkedRotation(bool isMine)
        {
            if (!PhotonNetwork.IsConnected)
                return;
            if (isMine || !RotationSync)
                return;
            // Only corrects when the error exceeds lerpRotErrorTolerance, so a residual of up to 5
            // degrees is left in place.
            if(Quaternion.Angle(transform.rotation, NetworkRotation) > lerpRotErrorTolerance)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, NetworkRotation, Time.deltaTime * RotationLerpSpeed);

            }
        }
    }
}
