/*
 * Implements a rideable trash can whose occupant is moved by rigidbody forces. A character enters
 * either by crawling in when the can lies on its side or by climbing in when it stands. The hips
 * are shrunk and pinned in place, and the owner then rolls, steers and jumps the can. On exit the
 * character's ragdoll is placed at exitPoint and launched out. While nobody is inside, the lid and
 * the stored shards react to the can being tipped, and noneStateTimer holds off re-detection and
 * collision restore for a short time. Over the network, the owner streams the pose only while the
 * item is in use, and remote copies ease toward it unless they are predicting a throw locally.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    public class TrashCan : Vehicle {
        /// <summary>
        /// Sub-phases of the Entering state. The standing path goes MovingToFront then Complete
        /// once enterTransitionTime has passed. The lying path goes CrawlingToFront,
        /// CrawlingInside, then Complete, and each phase ends when enterCanTimer reaches 1.
        /// </summary>
        private enum EnteringState {
            None,
            MovingToFront,
            CrawlingToFront,
            CrawlingInside,
            Complete
        }

        /// <summary>
        /// Trigger, animation and sound names, passed to animController.SetTrigger,
        /// seatPosAnimationName and PlaySound.
        /// </summary>
        private string crawlInVehicle = "CrawlInVehicle";
        private string babyTrashCan = "BabyTrashCan";
        private string trashcanClose = "Trashcan_Close";
        private string trashCanEnterStanding = "Trashcan_Enter_Standing";
        private string fireBaby = "Trashcan_Fire_Baby";
        private string trashcanJump = "Trashcan_Jump";
        private string trashcanRolling = "Trashcan_Roll";
        private string trashcanRollingStop = "Trashcan_Roll_Stop";
        private string trashCanImpact = "Trashcan_Impact";

        [Foldout("Trash Can Properties")]
        public float rollSpeed = 50f;
        [Foldout("Trash Can Properties")]
        public float airSpeed = 1f;
        [Foldout("Trash Can Properties")]
        public float spinSpeed = 40f;
        [Foldout("Trash Can Properties")]
        public float turnSpeed = 50f;
        [Foldout("Trash Can Properties")]
        public float airTurnSpeed = 10f;
        [Foldout("Trash Can Properties")]
        public float jumpForce = 50f;
        /// <summary>
        /// Seconds spent in the Exiting state. timer is reset in EnterControllingState, counted in
        /// UpdateExitingState and compared in ExitExitingStateCondition.
        /// </summary>
        private float exitTime = 0.1f;
        /// <summary>
        /// Hip bone scale applied with AddBoneScaler while entering and controlling, and undone by
        /// RegrowBone in ExitControllingState.
        /// </summary>
        private Vector3 targetScale = new Vector3(0.5f, 0.5f, 0.5f);
        /// <summary>
        /// After landing, ground driving waits this many seconds: CheckGrounded sets
        /// groundControlTime and FixedUpdateControllingState checks it.
        /// </summary>
        private float groundControlCooldown = 0.25f;
        [Foldout("Trash Can Properties")]
        public Animator anim;
        [Foldout("Trash Can Properties")]
        public Collider[] mainColliders;
        [Foldout("Trash Can Properties")]
        public Transform rotationHelper;
        [Foldout("Trash Can Properties")]
        public Transform canMeshHolder;
        [Foldout("Trash Can Properties")]
        public LayerMask jumpLayer;
        [Foldout("Trash Can Properties")]
        public Shard[] trashShards;
        [Foldout("Trash Can Properties")]
        [SerializeField]
        private Collider detectableFootCollider;
        [Foldout("Trash Can Properties")]
        [SerializeField]
        private Transform exitPoint;
        [SerializeField]
        [Foldout("Trash Can Properties")]
        private TrashCan_Item myItem;
        private float timer;
        public bool isStanding;
        public bool isGrounded;
        [Foldout("Trash Can Properties")]
        public Transform controlledSeat;
        [Foldout("Trash Can Properties")]
        public Transform enterSeat;
        [Foldout("Trash Can Properties")]
        public Transform crawlInSeatStart;
        [Foldout("Trash Can Properties")]
        public Transform crawlInSeat;
        [Foldout("Trash Can Properties")]
        public Transform crawlInSeatRotator;
        private Vector3 targetPos;
        private Vector3 curPos;
        /// <summary>
        /// Child helper created in Start and aimed along the can's up axis each fixed step, used to
        /// measure the steering angle.
        /// </summary>
        private Transform rollingForward;
        public float angle;
        private float groundControlTime;
        [Foldout("Trash Can Properties")]
        public Collider[] charColliders;
        private bool collidersOff;
        private bool wasEmptied;
        /// <summary>
        /// Earliest time the next impact sound may play.
        /// </summary>
        private float canPlayImpactSoundTime;
        /// <summary>
        /// Seconds since the can last entered the None state. It gates detection (1 s), collider
        /// restore (0.5 s) and lid closing (0.5 s).
        /// </summary>
        private float noneStateTimer;

        protected override void Awake() {
            base.Awake();
            // Seeds the network target with the spawn pose, so that remote lerping in
            // VehicleLateUpdate has a real pose to aim at before the first stream update instead
            // of the default zero values.
            networkPosition = GetRigidbody().position;
            networkRotation = GetRigidbody().rotation;
        }

        protected override void Start() {
            for (int i = 0; i < trashShards.Length; i++) {
                trashShards[i].SetRoomAsParent();
            }

            // Must exist before control starts, because FixedUpdateControllingState rotates it on
            // every step.
            rollingForward = new GameObject("RollingFoward").transform;
            rollingForward.parent = transform;
            rollingForward.LocalReset();
            base.Start();
            meshControl.SetRenderers(GetComponentsInChildren<Renderer>());
            // Messages and controls pair by index: Jump with "Jump", Drop with "Exit".
            vehicleMessages = new[] {"Jump", "Exit"};
            vehicleControls = new GameControlSprite.Control[] {
                GameControlSprite.Control.Jump,
                GameControlSprite.Control.Drop
            };
        }

        public override void OnCollisionEnter(Collision col) {
            base.OnCollisionEnter(col);
            
            // Runs on every peer, throttled to one sound per 0.2 s. For example, two fast hits 0.1
            // s apart play only one sound.
            if (GetRigidbody().velocity.magnitude > 1f && Time.time > canPlayImpactSoundTime) {
                PlaySound(trashCanImpact);
                canPlayImpactSoundTime = Time.time + 0.2f;
            }
            
            // Damage and destruction are decided only by the owning peer.
            if (!phoView.IsMine) {
                return;
            }

            CollisionAction(col);
            // Destroys the hit object's parent Destroyable and passes the occupant as the one
            // responsible.
            if (col.collider.gameObject.CompareTag(StaticStrings.DESTROYABLE_TAG)) {
                col.gameObject.GetComponentInParent<Destroyable>().Destroy(myCharacter);
            }
        }

        /// <summary>
        /// Toggles collision between the can colliders and the occupant's ragdoll colliders, so the
        /// thrown-out character does not hit the can on exit. The inner loops take their bound
        /// from the ragdoll collider count.
        /// </summary>
        private void SetCollidersOff(bool set) {
            // Ignoring collisions uses the current occupant. Restoring uses lastCharacter, because
            // it runs from UpdateNoneState after the occupant has left, and it does nothing if
            // there is none.
            collidersOff = set;
            if (collidersOff) {
                for (int i = 0; i < charColliders.Length; i++) {
                    for (int j = 0; j < myCharacter.ragdoll.ragdollColliders.Length; j++) {
                        Physics.IgnoreCollision(charColliders[i], myCharacter.ragdoll.ragdollColliders[j], true);
                    }
                }
            } else {
                if (lastCharacter == null) {
                    return;
                }

                for (int i = 0; i < charColliders.Length; i++) {
                    for (int j = 0; j < lastCharacter.ragdoll.ragdollColliders.Length; j++) {
                        Physics.IgnoreCollision(charColliders[i], lastCharacter.ragdoll.ragdollColliders[j], false);
                    }
                }
            }
        }

        protected override void VehicleUpdate(bool isMine) {
            base.VehicleUpdate(isMine);
            // The up axis lies within 60 degrees of vertical in either direction (|dot| > 0.5), so
            // an upside-down can also counts as standing.
            isStanding = Mathf.Abs(Vector3.Dot(Vector3.up, transform.up)) > 0.5f;

            // With the can empty and the item not held: when tipped over, the lid opens and the
            // shards launch (the shard array empties after the first launch); once upright for 0.5
            // s in the None state, the lid closes.
            if (GetCharacter() == null && myItem.GetCharacter() == null) {
                if (IsStanding() == false) {
                    OpenLid(true);
                    LaunchShards();
                } else if (noneStateTimer >= 0.5f) {
                    OpenLid(false);
                }
            }

            // && binds tighter than ||, so the occupant is forced out when the item is in use with
            // the lid open, when it is in an inventory, or when it is disabled. wasEmptied makes
            // that exit a plain ragdoll drop instead of a launch.
            if (myCharacter && myCharacter.phoView.IsMine) {
                if (myItem.GetItemState() == Item.ItemState.BeingUsed && LidIsOpen || myItem.InInventory ||
                    myItem.GetItemState() == Item.ItemState.DISABLED) {
                    wasEmptied = true;
                    ExitVehicle(true);
                }
            }

            // The foot collider is active only while the can is upright.
            detectableFootCollider.enabled = isStanding;
        }

        protected override void VehicleLateUpdate() {
            base.VehicleLateUpdate();
            // Remote copies ease toward the last received pose while the can is thrown or in use.
            // At 60 fps with lerpSpeed 5, each frame covers about 8% of the remaining gap. Local
            // prediction suspends this.
            if (phoView.IsMine == false) {
                if (myItem.GetItemState() == Item.ItemState.BeingUsed ||
                    myItem.GetItemState() == Item.ItemState.InAir) {
                    if (predicting == false) {
                        transform.position = Vector3.Lerp(transform.position, networkPosition,
                            Time.deltaTime * lerpSpeed);
                        transform.rotation = Quaternion.Lerp(transform.rotation, networkRotation,
                            Time.deltaTime * rotationLerpSpeed);
                    }
                }
            }
        }

        public override void PostStretchLateUpdate() {
            base.PostStretchLateUpdate();
            // Each late update while Controlled, overwrites the hips bone's local pose with a
            // fixed offset and rotation, after the base step has run.
            if (GetVehicleState() == VehicleState.Controlled) {
                myCharacter.animController.GetBone(HumanBodyBones.Hips).transform.localPosition = localPos;
                myCharacter.animController.GetBone(HumanBodyBones.Hips).transform.localRotation =
                    Quaternion.Euler(-90f, 0, 25);
            }
        }

        public override void SetKinematic(bool state) {
            Item.ItemState itemState = myItem.GetItemState();
            base.SetKinematic(state);
        }

        protected override void UpdateRigidbody() {
            // In Owner mode, only a non-owning copy of a Detectable item is kinematic. In-use
            // states are adjusted again in VehicleFixedUpdate.
            if (rbControl == RigidbodyControl.Owner) {
                SetKinematic(phoView.IsMine == false && myItem.GetItemState() == Item.ItemState.Detectable);
            } else if (rbControl == RigidbodyControl.AlwaysKinematic) {
                SetKinematic(true);
            } else if (rbControl == RigidbodyControl.AlwaysNonKinematic) {
                SetKinematic(false);
            }
        }

        protected override void VehicleFixedUpdate() {
            // While in use, the owner simulates physics. Remote copies stay kinematic and follow
            // the lerp, unless predicting a throw.
            if (myItem.GetItemState() == Item.ItemState.BeingUsed) {
                if (!phoView.IsMine) {
                    if (predicting) {
                        SetKinematic(false);
                    } else if (myItem.GetItemState() == Item.ItemState.BeingUsed) {
                        SetKinematic(true);
                    }
                } else {
                    SetKinematic(false);
                }
            }

            // Runs every fixed step, but CheckGrounded returns at once in the None state.
            CheckGrounded();
        }

        public override Vector3 GetExitForce() {
            // Impulse of 5 along exitPoint's forward, used by ExitExitingState when the can was
            // not emptied.
            return exitPoint.forward * 5f;
        }

        public override bool IsDetectableByCharacter(Character detector) {
            // Hidden from detection for the first second after returning to None, for example
            // right after an exit.
            if (noneStateTimer < 1f) {
                return false;
            }

            return base.IsDetectableByCharacter(detector);
        }

        public virtual void CollisionAction(Collision col) {
            // Owner side only, and only while occupied and moving at 1.5 or faster: non-baby
            // characters that are hit are tripped or killed.
            CharacterCollider cc = col.collider.gameObject.GetComponent<CharacterCollider>();
            if (cc) {
                if (cc.GetCharacter().characterType == CharacterType.Baby) {
                    return;
                }

                if (GetCharacter() == null) {
                    return;
                }

                if (!phoView.IsMine) {
                    return;
                }

                if (GetRigidbody().velocity.magnitude < 1.5f) {
                    return;
                }

                // A main collider in the Standing stance causes a trip, which SugarBuff prevents.
                // A main collider in any other stance, or any other collider, causes a hit effect
                // and a -100 health change credited to the occupant's view ID, with -1 as the
                // fallback.
                if (cc.colliderType == CharacterColliderType.Main && cc.GetCharacter().stance.GetCurrentStance() ==
                    Stance.StanceState.Standing) {
                    if (cc.GetCharacter().buffManager.ContainsBuff(typeof(SugarBuff))) {
                        return;
                    }

                    //Stun
                    cc.GetCharacter().phoView.RPC("Tripped", RpcTarget.All);
                } else if (cc.colliderType == CharacterColliderType.Main) {
                    //Die
                    cc.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
                    cc.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100, myCharacter ? myCharacter.phoView.ViewID : -1);
                } else {
                    //Die
                    cc.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
                    cc.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100, myCharacter ? myCharacter.phoView.ViewID : -1);
                }
            }
        }

        private bool IsStanding() {
            return isStanding;
        }


        private void CheckGrounded() {
            // Skipped in None, so isGrounded keeps its last value while the can is unoccupied.
            if (GetVehicleState() == VehicleState.None) {
                return;
            }

            // A sphere of radius 0.2 is cast 0.4 down from rotationHelper. On the
            // airborne-to-grounded transition only, groundControlTime is pushed 0.25 s ahead.
            if (Physics.SphereCast(rotationHelper.position, 0.2f, -Vector3.up, out _, 0.4f, jumpLayer)) {
                if (!isGrounded) {
                    groundControlTime = Time.time + groundControlCooldown;
                    isGrounded = true;
                }
            } else {
                isGrounded = false;
            }
        }

        private Vector3 JumpDir() {
            // Camera-relative stick direction with the vertical part removed, then normalized. No
            // input gives a zero vector, so the jump goes straight up.
            return ((GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() +
                     GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector()).RemoveY())
                .normalized;
        }

        public bool LidIsOpen { get; private set; }

        /// <summary>
        /// Updates the flag read by VehicleUpdate's eject check, and the animator's "Open" bool.
        /// </summary>
        public void OpenLid(bool open) {
            LidIsOpen = open;
            anim.SetBool("Open", open);
        }

        private void LaunchShards() {
            for (int i = 0; i < trashShards.Length; i++) {
                // Each shard gets an impulse of 1 along the can's up axis (100 * 0.01). The array
                // is then emptied, so repeated calls while the can stays tipped do nothing more.
                trashShards[i].GetRigidbody().AddForce(transform.up * 100f * 0.01f, ForceMode.Impulse);
            }

            trashShards = new Shard[0];
        }

        private void SwitchToControlledSeat() {
        }

        private void SwitchToEnterSeat() {
        }


        /// <summary>
        /// Subscribed to the occupant's animator events in EnterEnteringState and removed in
        /// EnterNoneState. The string parameter selects lid opening, the close sound or the shard
        /// launch.
        /// </summary>
        private void HandleTrashCanEvents(AnimationEvent animationEvent) {
            if (animationEvent.stringParameter == "OpenLid") {
                OpenLid(true);
            } else if (animationEvent.stringParameter == "CloseLid") {
                PlaySound(trashcanClose);
            } else if (animationEvent.stringParameter == "LaunchTrash") {
                LaunchShards();
            }
        }

        private void UpdateRotationHelper() {
            // Aims rotationHelper at a point 5 units ahead of the camera, with the height taken
            // from the helper. Its forward then drives the rolling and air forces.
            targetPos = GetCharacter().cameras.GetCurrentPosition() + GetCharacter().cameras.GetForwardVector() * 5f;
            curPos = rotationHelper.position;
            rotationHelper.rotation = Quaternion.LookRotation(targetPos.RemoveY(rotationHelper.position.y) - curPos);
        }

        protected override void EnterNoneState() {
            // Resetting the timer here starts the detection and collider-restore delays.
            noneStateTimer = 0f;
            if (myCharacter) {
                // Unsubscribed before base.EnterNoneState runs.
                myCharacter.animController.animatorEventHandler -= HandleTrashCanEvents;
            }

            base.EnterNoneState();

            SwitchToEnterSeat();
        }

        protected override void UpdateNoneState() {
            base.UpdateNoneState();
            noneStateTimer += Time.deltaTime;
            if (collidersOff && noneStateTimer > 0.5f) {
                SetCollidersOff(false);
            }
        }

        protected override void EnterEnteringState() {
            scaled = false;
            myCharacter.animController.animatorEventHandler += HandleTrashCanEvents;
            // Lying path: the character lerps to crawlInSeatStart, then to crawlInSeat. This path
            // sets the entry timing and the start pose itself instead of calling
            // base.EnterEnteringState. crawlInSeatRotator is aimed along the can's downward axis.
            if (IsStanding() == false) {
                seat = crawlInSeatStart;
                crawlInSeatRotator.rotation = Quaternion.LookRotation(-transform.up, Vector3.up);
                enterTransitionTime = 2f;
                enterCompleteTime = Time.time + enterTransitionTime;
                enterEnteredStateTime = Time.time;
                enterPos = myCharacter.transform.position;
                enterRot = myCharacter.transform.rotation;

                myCharacter.animController.SetTrigger(crawlInVehicle);
                SetEnteringState(EnteringState.CrawlingToFront);
            } else {
                // Standing path: the base handles the move to enterSeat, and the phase completes
                // after 1.8 s.
                seat = enterSeat;
                enterTransitionTime = 1.8f;
                seatPosAnimationName = babyTrashCan;

                PlaySound(trashCanEnterStanding);

                SetEnteringState(EnteringState.MovingToFront);
                base.EnterEnteringState();
                transform.SelectMeInEditor();
            }
        }

        protected override void ExitEnteringState() {
            base.ExitEnteringState();
            SwitchToControlledSeat();

            // The standing path switches to the crawl-in pose instantly on leaving. The lying path
            // already ends at crawlInSeat.
            if (IsStanding()) {
                myCharacter.animController.SetTrigger("CrawlInVehicleInstant");
                seat = crawlInSeat;
            }
        }

        protected override bool ExitEnteringStateCondition() {
            // Entering lasts until UpdateEnteringState sets Complete.
            return enteringState == EnteringState.Complete;
        }

        [SerializeField]
        [Foldout("Debug")]
        private EnteringState enteringState = EnteringState.None;

        private bool scaled;
        private float enterCanTimer;

        /// <summary>
        /// Resetting enterCanTimer makes each phase's lerp start again from 0.
        /// </summary>
        private void SetEnteringState(EnteringState enteringState) {
            this.enteringState = enteringState;
            enterCanTimer = 0f;
        }

        protected override void UpdateEnteringState() {
            // Advances at 3 per second, so each lerp reaches its seat in about 0.33 s. Lerp clamps
            // values above 1.
            enterCanTimer += Time.deltaTime * 3f;

            myCharacter.transform.position = Vector3.Lerp(enterPos, seat.position, enterCanTimer);
            myCharacter.transform.rotation = Quaternion.Lerp(enterRot, seat.rotation, enterCanTimer);

            if (Time.time >= enterEnteredStateTime + enterTransitionTime &&
                enteringState == EnteringState.MovingToFront) {
                SetEnteringState(EnteringState.Complete);
            } else if (enterCanTimer >= 1f && enteringState == EnteringState.CrawlingToFront) {
                enterPos = myCharacter.transform.position;
                enterRot = myCharacter.transform.rotation;
                seat = crawlInSeat;
                SetEnteringState(EnteringState.CrawlingInside);
            } else if (enterCanTimer >= 1f && enteringState == EnteringState.CrawlingInside) {
                SetEnteringState(EnteringState.Complete);
            }

            if (deactivateCharacterColliders) {
                myCharacter.stance.curCollider.enabled = false;
            }

            // Shrinks the hips once, after 70% of the transition, over 10% of it. Standing: starts
            // at 1.26 s and lasts 0.18 s. Lying: the threshold would be 1.4 s, but the phases
            // complete after about 0.67 s, so EnterControllingState applies the scaler there.
            if (!scaled && Time.time - enterEnteredStateTime > enterTransitionTime * 0.7f) {
                scaled = true;
                GetCharacter().animController.AddBoneScaler(HumanBodyBones.Hips, targetScale,
                    enterTransitionTime * 0.1f);
            }
        }

        public Vector3 offset;
        private bool roll;
        private Vector3 predictionDir;
        private float speed;

        protected override void EnterControllingState() {
            base.EnterControllingState();
            
            // Hides the occupant's ragdoll while inside, if configured.
            if (deactivateRagdollColliders) {
                myCharacter.ragdoll.puppetMaster.gameObject.SetActive(false);
            }

            // Starts the exit countdown from 0.
            timer = 0;
            OpenLid(false);
            GetCharacter().animController.AddBoneScaler(HumanBodyBones.Hips, targetScale,
                enterTransitionTime * 0.1f);
        }

        protected override void UpdateControllingState() {
            base.UpdateControllingState();
            // Keeps the occupant at its parent's local origin every frame.
            myCharacter.transform.localPosition = Vector3.zero;
            myCharacter.transform.localRotation = Quaternion.identity;
            if (myItem.GetItemState() != Item.ItemState.BeingUsed) {
                return;
            }

            // A jump is only possible on the occupant's owner while grounded, and costs 10 energy.
            // At exactly 10 energy it is refused. Force is jumpForce * (dir + 3 up), so a full
            // forward stick gives (0, 150, 50)-style impulses with mostly vertical lift.
            if (isGrounded && GetCharacter().controls.jumpButtonDown && GetCharacter().phoView.IsMine) {
                if (GetCharacter().stats.Energy > 10f) {
                    GetCharacter().stats.Energy -= 10f;
                } else {
                    return;
                }

                phoView.RPC("JumpSound", RpcTarget.All);
                GetRigidbody().AddForce(jumpForce * (JumpDir() + Vector3.up * 3), ForceMode.Impulse);
                // Cleared at once so the same grounded state can't trigger a second jump before
                // the next sphere cast.
                isGrounded = false;
            }
        }

        [PunRPC]
        public void JumpSound() {
            PlaySound(trashcanJump);
        }

        protected override void FixedUpdateControllingState() {
            // Driving forces are applied only by the occupant's owner while the item is in use.
            if (!myCharacter.phoView.IsMine || myItem.GetItemState() != Item.ItemState.BeingUsed) {
                return;
            }

            UpdateRotationHelper();

            // rollingForward is aimed along the can's up axis with offset applied, and its -right
            // gives the direction the can currently rolls toward.
            rollingForward.LookAt(transform.position + transform.up * 5f, Vector3.up);
            rollingForward.localRotation *= Quaternion.Euler(offset);

            roll = false;
            // Ground control starts only after the landing cooldown has passed.
            if (isGrounded && Time.time >= groundControlTime) {
                if (Mathf.Abs(GetCharacter().controls.moveVertical) > 0.1f) {
                    if (GetCharacter().controls.runButton) {
                        // Running costs 20 energy per second while vertical input is held.
                        GetCharacter().stats.Energy -= Time.deltaTime * 20f;
                    }

                    //Only play sound when the can is moving
                    if (GetRigidbody().velocity.magnitude > 0.25f) {
                        roll = true;
                    }
                }

                // Unsigned angle between the wanted heading and the rolling heading, made negative
                // by the cross product's y. Torque is turnSpeed * -angle / 45, so 45 degrees gives
                // -50 around world up.
                angle = Vector3.Angle(rotationHelper.forward, -rollingForward.right);

                if (Mathf.Abs(GetCharacter().controls.moveVertical) > 0.1f) {
                    if (Vector3.Cross(rotationHelper.forward, -rollingForward.right).y < 0) {
                        angle = -angle;
                    }

                    if (Mathf.Abs(angle) > 1f) {
                        GetRigidbody().AddTorque(Vector3.up * turnSpeed * (-angle / 45f), ForceMode.Acceleration);
                    }
                }

                // Quadruples the push when nearly stopped, to get the can rolling.
                if (GetRigidbody().velocity.magnitude < 0.5f) {
                    boost = 4f;
                } else {
                    boost = 1f;
                }

                // Adds 20 of downward acceleration plus forward push boost * rollSpeed * input *
                // run factor. For example, from rest, full forward, running with energy above 1: 4
                // * 50 * 1 * 2 = 400.
                GetRigidbody().AddForce(Vector3.up * -20f + rotationHelper.forward * boost * rollSpeed * GetCharacter().controls.moveVertical *
                                        (GetCharacter().controls.runButton
                                            ? (GetCharacter().stats.Energy > 1f ? 2f : 1f)
                                            : 1f), ForceMode.Acceleration);
                // Spins the can around its own axis only when it is roughly aligned with the
                // heading (under 75 degrees). Running halves the doubling when energy is 1 or
                // less.
                if (Mathf.Abs(angle) < 75f) {
                    GetRigidbody().AddTorque(transform.up * spinSpeed * GetCharacter().controls.moveVertical *
                                             (GetCharacter().controls.runButton
                                                 ? (2f * (GetCharacter().stats.Energy > 1f ? 1f : 0.5f))
                                                 : 1f),
                        ForceMode.Acceleration);
                }
            } else {
                // Airborne: weak steering (0.1 * airSpeed, doubled when running) plus
                // camera-relative torque that tips the can.
                GetRigidbody().AddForce(rotationHelper.forward * airSpeed * 0.1f * GetCharacter().controls.moveVertical *
                                        (GetCharacter().controls.runButton ? 2f : 1f) +
                                        rotationHelper.right * airSpeed * 0.1f * GetCharacter().controls.moveHorizontal *
                                        (GetCharacter().controls.runButton ? 2f : 1f), ForceMode.Acceleration);
                GetRigidbody().AddTorque(GetCharacter().cameras.GetRightVector().RemoveY() *
                                         GetCharacter().controls.moveVertical * airTurnSpeed +
                                         GetCharacter().cameras.forwardVector.RemoveY() *
                                         GetCharacter().controls.moveHorizontal * -airTurnSpeed, ForceMode.Acceleration);
            }

            // Chooses between the rolling and stop sounds on every fixed step.
            if (roll) {
                PlaySound(trashcanRolling);
            } else {
                PlaySound(trashcanRollingStop);
            }
        }

        protected override void ExitControllingState() {
            // Regrowing must happen while GetCharacter() still returns the occupant, before the
            // base exit runs. Scale is then reset to 1.
            OpenLid(true);
            GetCharacter().animController.RegrowBone(HumanBodyBones.Hips);

            base.ExitControllingState();
            myCharacter.transform.localScale = Vector3.one;
        }

        protected override bool ExitControllingStateCondition() {
            return myCharacter.controls.dropDown;
        }

        /// <summary>
        /// Pins the character and ragdoll root at the local origin before the base update, until
        /// exitTime has passed.
        /// </summary>
        protected override void UpdateExitingState() {
            myCharacter.transform.localPosition = Vector3.zero;
            myCharacter.transform.localRotation = Quaternion.identity;
            myCharacter.bodyParts.ragdollRoot.transform.localPosition = Vector3.zero;
            myCharacter.bodyParts.ragdollRoot.transform.localRotation = Quaternion.identity;
            
            base.UpdateExitingState();
            timer += Time.deltaTime;
        }

        protected override bool ExitExitingStateCondition() {
            return timer >= exitTime;
        }

        protected override void ExitExitingState() {
            // Collisions are ignored first, while myCharacter is still the occupant, so the
            // ejected ragdoll does not hit the can. The base ExitControllingState is called
            // directly, so this class's lid opening and hip regrow do not run a second time.
            SetCollidersOff(true);
            base.ExitControllingState();
            base.ExitExitingState();
            // Character, rigidbody and puppet are all moved to exitPoint before the ragdoll plays.
            myCharacter.transform.position = myCharacter.GetRigidbody().position = exitPoint.position;
            myCharacter.ragdoll.puppetMaster.transform.position = exitPoint.position;
            
            myCharacter.bodyParts.ragdollRoot.transform.localPosition = Vector3.zero;
            myCharacter.bodyParts.ragdollRoot.transform.localRotation = Quaternion.identity;
            
            if (!wasEmptied) {
                Debug.Log("Shooting out of can!");
                // A normal exit launches with GetExitForce. A forced exit from being emptied just
                // drops the ragdoll.
                myCharacter.ragdoll.PlayWithForce(1f, GetExitForce());
            } else {
                myCharacter.ragdoll.Play();
            }

            // Cleared so that the next exit defaults to a launch.
            wasEmptied = false;
            PlaySound(fireBaby);
        }

        /// <summary>
        /// Per-second lerp rates used by VehicleLateUpdate on remote copies.
        /// </summary>
        [Foldout("Trash Can Networking")]
        [SerializeField]
        private float lerpSpeed = 5f;

        [Foldout("Trash Can Networking")]
        [SerializeField]
        private float rotationLerpSpeed = 10f;

        private Vector3 networkPosition;
        private Quaternion networkRotation;

        /// <summary>
        /// Fixed local hips position applied in PostStretchLateUpdate.
        /// </summary>
        private Vector3 localPos = new Vector3(0.1656f, 0f, -0.0515f);
        /// <summary>
        /// Push multiplier set each ground fixed step: 4 when slow, otherwise 1.
        /// </summary>
        private float boost = 1f;

        public void SetNetworkPos(Vector3 pos, Quaternion rot) {
            networkPosition = pos;
            networkRotation = rot;
        }

        /// <summary>
        /// Lets a remote copy simulate a throw itself until ReadStream receives a changed position.
        /// </summary>
        public void PredictThrow() {
            GetRigidbody().isKinematic = false;
            predicting = true;
        }
        
        [Foldout("Trash Can Debug")]
        [SerializeField]
        private bool predicting = false;

        protected override void WriteStream(PhotonStream stream) {
            base.WriteStream(stream);
            // On the owner, prediction is always cleared. The pose is only sent while in use, and
            // ReadStream on the receiving side reads it only while its copy is in use too.
            predicting = false;
            if (myItem.GetItemState() != Item.ItemState.BeingUsed) {
                return;
            }

            // Position then rotation, after the base data. ReadStream must read them in the same
            // order.
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }

        protected override void ReadStream(PhotonStream stream) {
            base.ReadStream(stream);

            if (myItem.GetItemState() != Item.ItemState.BeingUsed) {
                return;
            }

            // Read order must match WriteStream.
            Vector3 pos = (Vector3) stream.ReceiveNext();

            if (networkPosition != pos) {
                // We received a new position, so the trash can should no longer predict its flight path locally, as it receives updates from the network.
                predicting = false;
            }

            networkPosition = pos;
            networkRotation = (Quaternion)stream.ReceiveNext();
        }
    }
}
