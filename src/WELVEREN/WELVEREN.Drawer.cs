/*
 * A physics drawer that a character opens or closes with a hand. A press flips a target state.
 * When the hand stretches, the drawer goes to Opening, which enables a spring pulling toward the
 * open anchor, or to Closing, a half-second kinematic lerp back to the closed position. Either
 * step times out after 0.5 s into Open or Closed. Holding a Lock item turns a press into a lock
 * action instead. A baby facing a closed drawer it may not open only shakes it. Lock state is
 * applied from the stream at once. The remote drawer state waits until nobody is interacting.
 */
using UnityEngine;
using FIMSpace.Jiggling;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Drawer : Interactable
    {
        float scoreCooldown = 0.05f;

        public enum DrawerState { Closed, Open, Opening, Closing }

        [Foldout("Drawer Properties")]
        public ItemZone itemZone;

        [Foldout("Drawer Properties")]
        public Vector3 openDir;

        [Foldout("Drawer Properties")]
        public float openDistance = 0.35f;

        [Foldout("Drawer Properties")]
        public float closeSpeed = 2f;

        [Foldout("Drawer Properties")]
        public GameObject setActiveBasedOnOpen;

        [Foldout("Drawer (Optional)")]
        public Transform LocalXDirectionForBabyInsideCheck;

        [Foldout("Debug")]
        [SerializeField]
        DrawerState drawerState;

        [Foldout("Debug")]
        [SerializeField]
        protected LockState lockState;
        string closeLocked = "Close";
        string lockSound = "Lock_Placed";

        SpringJoint spring;
        bool open;
        Vector3 closedPos;
        Quaternion localRotation;

        Vector3 openAnchor = Vector3.zero;

        /// <summary>
        /// Locking is the in-progress state between a press with a Lock item and the stretch that
        /// ends it. Permalocked is never set in this class.
        /// </summary>
        public enum LockState { None, Locking, Locked, Permalocked }

        [Foldout("Drawer Properties")]
        [SerializeField]
        bool ApplyLocalLock;

        [Foldout("Drawer Properties")]
        [SerializeField]
        bool LockLocalX;

        [Foldout("Drawer Properties")]
        [SerializeField]
        bool LockLocalY;

        [Foldout("Drawer Properties")]
        [SerializeField]
        bool LockLocalZ;

        private float timer;

        [Foldout("Drawer Properties (Optional)")]
        [SerializeField]
        SpawnArea spawnOnDrawerOpen;

        protected HandTarget originalLeftHandTarget;
        FJiggling_Simple myJiggle;
        float originalSpring;
        Vector3 connectedAnchor;
        Vector3 lockedLocalPosition;

        /// <summary>
        /// The state the current interaction is heading for, set when Interacting begins and also
        /// updated when Open or Closed is reached. ExitInteractingStateCondition compares against
        /// it.
        /// </summary>
        DrawerState targetState;

        float shakeTimer = 0f;

        Vector3 startPos;

        [SerializeField]
        DrawerState networkDrawerState;

        [Header("Sound")]
        public string drawerOpen = "Drawer_Open";
        public string drawerClose = "Drawer_Close";
        float canScoreNextTime;
        public string lockedCabinets = "Locked Drawer";
        int lockPoints = 10;

        static string openString = "Open";
        static string closedString = "Close";
        static string lockString = "Lock";

        protected override void Start()
        {
            base.Start();
            spring = GetComponent<SpringJoint>();
            closedPos = GetRigidbody().transform.localPosition;
            localRotation = GetRigidbody().transform.localRotation;
            // The spring anchor from the inspector is saved as the open anchor before being
            // zeroed, so Opening and Open can restore it.
            openAnchor = spring.anchor;
            spring.anchor = Vector3.zero; //start the drawer in the closed position
            originalSpring = spring.spring;
            connectedAnchor = spring.connectedAnchor;
            spring.autoConfigureConnectedAnchor = false;
            // Example: openDir (0,0,1) with openDistance 0.35 moves the connected anchor 0.35
            // units along z. Auto-configure is turned off first so the shifted value is kept.
            spring.connectedAnchor += openDir * openDistance;

            originalLeftHandTarget = leftHandTarget;

            // The spring has no pull until Opening or Open restores originalSpring.
            spring.spring = 0f;

            SetKinematic(false);

            if (itemZone) itemZone.SetDetectionCollidersEnabled(open);

            SetDetectedControls(GameControlSprite.Control.Interact);
            SetDetectedMessages(openString);
            SetUIInfo(openString);

            SetUpJiggle();

            SetDrawerState(DrawerState.Closed);
        }

        public override void Interact(Character character)
        {
            // The spawn happens at most once, on the first Interact. Only the master client
            // spawns, but every client clears the reference.
            if (spawnOnDrawerOpen)
            {
                if (PhotonNetwork.IsMasterClient) spawnOnDrawerOpen.SpawnItem();
                spawnOnDrawerOpen = null;
            }

            if (lockState == LockState.None)
            {
                // Pressing on an unlocked drawer with a Lock that has ammo starts locking. The
                // right hand is moved to the original left target, so the right-hand branch in
                // UpdateInteracting finishes it.
                if (character.inventory.curItem != null && character.inventory.curItem is Lock && ((Lock)character.inventory.curItem).ammo > 0)
                {
                    Debug.LogError("Locking the door.");
                    lockState = LockState.Locking;
                    rightHandTarget = originalLeftHandTarget;
                    leftHandTarget = null;
                }
            }
            else
            {
                // Once any lock state is set, a press with a Lock is ignored completely, so no
                // interaction starts.
                if (character.inventory.curItem is Lock) return;
            }

            base.Interact(character);

        }

        public virtual void SetUpJiggle()
        {
            myJiggle = gameObject.AddComponent<FJiggling_Simple>();
            myJiggle.JiggleTiltValue = 1.5f;
            myJiggle.JiggleFrequency = 40f;
        }

        public override void Detected(Character c)
        {
            if (drawerState == DrawerState.Open && lockState == LockState.Locked)
            {
                SetUIInfo(closeLocked);
            }
            else
            {
                SetUIInfo(drawerState == DrawerState.Open ? closedString : openString);
            }

            // The lock prompt is applied after the open or close text, so it wins whenever an
            // unlocked drawer is seen by someone holding a Lock.
            if (c.inventory.curItem != null && lockState == LockState.None && c.inventory.curItem is Lock)
            {
                SetUIInfo(lockString);
            }
            base.Detected(c);
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            return base.IsDetectableByCharacter(detector);
        }

        protected override void SetState(InteractState state)
        {
            if (state == this.state) return;

            base.SetState(state);

            // Runs after base.SetState, so EnterInteractingState still sees the previous
            // targetState. Closed flips to Open, and every other state (Open, Opening, Closing)
            // aims for Closed.
            if (state == InteractState.Interacting)
                targetState = drawerState == DrawerState.Closed ? DrawerState.Open : DrawerState.Closed;
        }

        protected override void Update()
        {
            base.Update();

            // While closed, the drawer is pinned to its closed local position every frame,
            // whatever the physics does.
            if (drawerState == DrawerState.Closed)
                GetRigidbody().transform.localPosition = closedPos;

        }

        private void FixedUpdate()
        {
            // When enabled, each selected local axis is snapped back to its closed value and the
            // rotation is reset each physics step. The drawer can then only slide along the axes
            // left free.
            if (ApplyLocalLock)
            {
                lockedLocalPosition = GetRigidbody().transform.localPosition;
                if (LockLocalX) lockedLocalPosition.x = closedPos.x;
                if (LockLocalY) lockedLocalPosition.y = closedPos.y;
                if (LockLocalZ) lockedLocalPosition.z = closedPos.z;
                GetRigidbody().transform.localRotation = localRotation;
                GetRigidbody().transform.localPosition = lockedLocalPosition;
            }
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();
            // For the Daddy character type the hand depends on the held item. With a Key the right
            // hand uses the original target, otherwise the left hand does.
            if (Interacting.characterType == CharacterType.Daddy)
            {
                if (Interacting.inventory.curItem is Key)
                {
                    rightHandTarget = originalLeftHandTarget;
                    leftHandTarget = null;
                }
                else
                {
                    rightHandTarget = null;
                    leftHandTarget = originalLeftHandTarget;
                }
            }

            if (GetInteractingCharacter().iKController.GetCurrentInteractableTarget() == this)
            {
                if ((leftHandTarget != null && GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched) ||
                    (rightHandTarget != null && GetInteractingCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched) &&
                     lockState != LockState.Locking)
                {
                    // Closing is started whenever the target is Closed and the drawer is not
                    // locking, whatever the lock state. Opening needs an unlocked drawer, a Daddy,
                    // or a Daddy holding a Key.
                    if (lockState != LockState.Locking && targetState == DrawerState.Closed)
                    {
                        if (targetState == DrawerState.Closed)
                        {
                            if (drawerState != DrawerState.Closing)
                            {
                                SetDrawerState(DrawerState.Closing);
                            }
                        }
                    }
                    else if (((lockState == LockState.None || Interacting is Daddy) && targetState == DrawerState.Open) ||
                        (Interacting.characterType == CharacterType.Daddy && Interacting.inventory.curItem is Key))
                    {
                        if (targetState == DrawerState.Open)
                        {
                            if (drawerState != DrawerState.Opening)
                            {
                                SetDrawerState(DrawerState.Opening);
                            }
                        }
                    }
                    else if (Interacting is Baby && drawerState == DrawerState.Closed)
                    {
                        // A baby on a closed drawer it cannot open starts the jiggle on the first
                        // frame. After more than 0.5 s the interaction ends and the timer resets.
                        if (shakeTimer == 0f)
                        {
                            myJiggle.StartJiggle();
                        }
                        shakeTimer += Time.deltaTime;

                        if (shakeTimer > 0.5f)
                        {
                            CompleteInteraction();
                            shakeTimer = 0f;
                        }
                    }
                }
                else if (lockState == LockState.Locking && GetInteractingCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched && !(Interacting.inventory.curItem is Key))
                {
                    // Finishing a lock: a held Lock loses one ammo, Daddy scores lockPoints, and
                    // the drawer becomes Locked. If the Lock is no longer held, locking is
                    // cancelled back to None. Hand targets are then restored.
                    if (GetInteractingCharacter().inventory.curItem is Lock)
                    {
                        Debug.LogError("Stretching completre.");
                        ((Lock)Interacting.inventory.curItem).ammo--;
                        if (Interacting.characterType == CharacterType.Daddy) GameMode.ScorePointPartyPoints(Interacting, lockPoints, lockedCabinets);
                        SetLockState(LockState.Locked);
                        PlaySound(lockSound);
                    }
                    else
                    {
                        SetLockState(LockState.None);
                    }

                    CompleteInteraction();
                    leftHandTarget = originalLeftHandTarget;
                    rightHandTarget = null;
                }
            }

            if (drawerState == DrawerState.Closing)
            {
                timer += Time.deltaTime;
                // Example: timer 0.25 gives a lerp factor of 0.5, halfway from startPos. At 0.5
                // the factor reaches 1 and the drawer is set to Closed.
                GetRigidbody().transform.localPosition = Vector3.Lerp(startPos, closedPos, timer * 2);
                if(timer >= 0.5f)
                {
                    SetDrawerState(DrawerState.Closed);
                }
            }
            else if(drawerState == DrawerState.Opening)
            {
                timer += Time.deltaTime;
                // Opening is driven by the spring. This timer only declares the drawer Open after
                // 0.5 s, even if it has not fully slid out.
                if (timer >= 0.5f)
                {
                    SetDrawerState(DrawerState.Open);
                }
            }
        }

        protected override void CompleteInteraction()
        {
            base.CompleteInteraction();
            leftHandTarget = originalLeftHandTarget;
            rightHandTarget = null;
        }

        protected override bool ExitInteractingStateCondition()
        {
            // The interaction ends once the drawer reaches the flipped target, or after a baby has
            // shaken it for more than 0.5 s.
            return drawerState == targetState || shakeTimer > 0.5f;
        }

        public void ForceClose()
        {
            // Going through Closing plays the close sound and records startPos. Closed then snaps
            // to the closed position, makes the body kinematic and resets targetState to Closed.
            targetState = DrawerState.Open;
            SetDrawerState(DrawerState.Closing);
            SetDrawerState(DrawerState.Closed);
        }

        public void SetLockState(LockState lockState)
        {
            this.lockState = lockState;
            // An empty tip is set for every state other than Locked, including Locking and
            // Permalocked.
            SetWELVERENTip(lockState == LockState.Locked ? "Locked" : "");
        }

        void SetDrawerState(DrawerState state)
        {
            drawerState = state;
            // Every state change restarts the shared 0.5 s timer used by Closing and Opening.
            timer = 0f;
            if (state == DrawerState.Closing)
            {
                spring.spring = 0f;
                PlaySound(drawerClose);

                startPos = transform.localPosition;

                // The closing lerp moves the transform directly, so physics is turned off and the
                // spring anchor is zeroed for the closed pose.
                SetKinematic(true);

                spring.anchor = Vector3.zero;
            }
            else if (state == DrawerState.Opening)
            {
                PlaySound(drawerOpen);

                spring.spring = originalSpring;
                spring.anchor = openAnchor;

                SetKinematic(false);
            }
            else if (drawerState == DrawerState.Open)
            {
                spring.spring = originalSpring;
                spring.anchor = openAnchor;

                SetKinematic(false);

                if (setActiveBasedOnOpen) setActiveBasedOnOpen.SetActive(true);

                // Reaching Open or Closed by any route, including network sync, updates
                // targetState to match. The next press then flips from the actual state.
                targetState = DrawerState.Open;
            }
            else if (drawerState == DrawerState.Closed)
            {
                spring.spring = 0f;
                GetRigidbody().transform.localPosition = closedPos;

                SetKinematic(true);

                if (setActiveBasedOnOpen) setActiveBasedOnOpen.SetActive(false);

                spring.anchor = Vector3.zero;

                targetState = DrawerState.Closed;
            }
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);

            networkDrawerState = drawerState;
            // Sent after the base interacting id, in the order drawer state then lock state.
            // ReadStream reads them in the same order.
            stream.SendNext(drawerState);
            stream.SendNext(lockState);
        }
        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);

            // The drawer state is only stored here. UpdateNonOwner applies it once nobody is
            // interacting, so it does not fight a local open or close.
            networkDrawerState = (DrawerState)stream.ReceiveNext();

            LockState incomingLockState = (LockState)stream.ReceiveNext();

            SetLockState(incomingLockState);

        }

        protected override void UpdateNonOwner()
        {
            base.UpdateNonOwner();

            // Remote copies catch up by calling SetDrawerState directly. A sync can jump straight
            // to Open or Closed without the half-second motion.
            if (networkDrawerState != drawerState && Interacting == null)
            {
                SetDrawerState(networkDrawerState);
            }
        }
    }
}
