/*
 * A power outlet built as a Vehicle that a character enters to use their held item on it, driven
 * by an OutletState machine that UpdateControllingState advances, mostly once the right-hand IK
 * weight reaches 1. A held OutletCover leads through Covering to Covered, a Fork through ForkingIn
 * and Zapping to Zapped, and a PowerPlug through PluggingIn to Plugged. Re-entering a plugged
 * outlet runs Unplugging. The Fork and PowerPlug paths, and the cover result, are sent as RPCs to
 * all clients by the owner of the controlling character.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class PowerOutlet : Vehicle, Electronic
    {
        [SerializeField, Homebrew.Foldout("Outlet Debug", false)]
        private OutletState outletState;
        [Foldout("Outlet Properties", false)]
        public PowerPlug myPlug;
        [Foldout("Outlet Properties", false)]
        public ElectrocudeBuff electrocudeBuff;

        [Foldout("Outlet Properties", false)]
        public ParticleSystemArray largeShockEffect;
        [Foldout("Outlet Properties", false)]
        public ParticleSystemArray shockKill;


        [Foldout("Outlet Properties", false)]
        public Transform forkStuckPos;
        [Foldout("Outlet Properties", false)]
        public Transform handIKTarget;
        [Foldout("Outlet Properties", false)]
        public Transform handIKTargetZapping;
        [Foldout("Outlet Properties", false)]
        public Transform plugPos;
        [Foldout("Outlet Properties", false)]
        public Transform plugHandTarget;
        [Foldout("Outlet Properties", false)]
        public GameObject coveredMesh;
        [Foldout("Outlet Properties", false)]
        public Transform handRot;

        [Foldout("Outlet Properties", false)]
        [SerializeField] 
        private Explosion fullExplosion;
        [Foldout("Outlet Properties", false)]
        public MeshFilter mainMesh;
        [Foldout("Outlet Properties", false)]
        public Mesh explodedMesh;

        private float canScoreNextTime = 0f;
        float scoreCooldown = 0.05f;
        /// <summary>
        /// Reason text passed to GameMode.ScorePointPartyPoints together with coverPoints.
        /// </summary>
        [SerializeField] string coveredOutlet = "Covered Outlet";
        int coverPoints = 50;
        /// <summary>
        /// Seconds spent in Zapping before switching to Zapped, measured by zappingTimer.
        /// </summary>
        float zappingTime = 2f;
        /// <summary>
        /// Reset on entering Zapping and advanced at half speed in FixedUpdateControllingState.
        /// </summary>
        float timer = 0;
        /// <summary>
        /// Time origin for the PingPong oscillation of the zap force.
        /// </summary>
        float zapStartTime;
        float zappingTimer;

        private static string shockingSound = "Baby_Electrocution";
        private static string coverSound = "PowerOutlet_Cover_On";

        private static string coverOutlet = "Cover";
        private static string useOutlet = "Use";
        private static string unplug = "Unplug ";


        /// <summary>
        /// Once set it is never cleared here; it blocks detection and a second Explode.
        /// </summary>
        bool isExploded = false;

        public bool IsPoweredOn()
        {
            return true;
        }

        public void SetPower(bool state)
        {
        }


        public enum OutletState
        {
            None,
            PluggingIn,
            Plugged,
            ForkingIn,
            Zapping,
            Zapped,
            Covered,
            Covering,
            Unplugging,
            Unplugged
        }

        public bool IsExploded()
        {
            return isExploded;
        }

        /// <summary>
        /// Activates fullExplosion and swaps in explodedMesh only the first time; later calls do
        /// nothing.
        /// </summary>
        public void Explode()
        {
            if (!isExploded)
            {
                fullExplosion.gameObject.SetActive(true);
                isExploded = true;
                this.mainMesh.mesh = explodedMesh;
            }
            return;
        }

        public PowerPlug GetPlug()
        {
            return null;
        }

        protected override void Start()
        {
            base.Start();
            // Fixed vehicle prompts are emptied; the prompts shown come from the dynamic controls
            // set in UpdateDynamicControls.
            vehicleControls = new GameControlSprite.Control[] { };
            vehicleMessages = new string[] { };
            forceThirdPerson = false;
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (GetVehicleState() == Vehicle.VehicleState.Controlled)
            {
                if (outletState == OutletState.Zapping)
                {
                    // Runs after base.LateUpdate, so the character is pinned to the seat each
                    // frame while the zap forces act on the ragdoll.
                    myCharacter.transform.position = seat.position;
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {

            // GetComponentInParent lets a collider on any child of a fork count.
            Fork fork = other.GetComponentInParent<Fork>();

            if (fork != null && fork.GetCharacter() != null && IsDetectableByCharacter(fork.GetCharacter()))
            {
                // A fork carried into the trigger by a character who could detect the outlet makes
                // that character interact, starting the same path as using it by hand.
                InteractRPC(fork.GetCharacter().phoView.ViewID);
            }
            else
            {
                return;
            }
        }

        protected override void EnterNoneState()
        {
            ClearDynamicControls();
            base.EnterNoneState();
        }

        protected override void UpdateEnteringState()
        {
            base.UpdateEnteringState();
            UpdateDynamicControls();
        }

        protected override void EnterControllingState()
        {
            myCharacter.colliders.Deactivate();
            // The held item is remembered here so LockItemInOutlet can stick it into the outlet
            // when Zapping starts.
            lockedItem = GetCharacter().inventory.curItem;
        }

        Item lockedItem;

        /// <summary>
        /// Every in-progress state branch returns. The held-item dispatch at the bottom runs only
        /// in None, Zapped or Unplugged.
        /// </summary>
        protected override void UpdateControllingState()
        {
            UpdateDynamicControls();

            if (outletState == OutletState.Covered)
            {
                return;
            }
            else if (outletState == OutletState.ForkingIn)
            {
                // Waits until the hand has fully reached handIKTarget, which was set on entering
                // ForkingIn.
                if (GetCharacter().iKController.GetRightHandWeight() >= 1f)
                {
                    SetOutletState(OutletState.Zapping);
                    return;
                }
                return;
            }
            else if (outletState == OutletState.Covering)
            {
                // Only the owner scores and sends the RPC; CoverOutlet then runs on every client,
                // including the sender.
                if (GetCharacter().phoView.IsMine)
                {
                    if (GetCharacter().iKController.GetRightHandWeight() >= 1f)
                    {
                        // -1 tells CoverOutlet that no OutletCover was held, so no ammo is
                        // removed.
                        int coverViewId = -1;

                        if (GetCharacter().inventory.curItem is OutletCover)
                        {
                            coverViewId = GetCharacter().inventory.curItem.phoView.ViewID;
                        }

                        GameMode.ScorePointPartyPoints(GetCharacter().myCharacter, this.coverPoints, coveredOutlet);
                        phoView.RPC("CoverOutlet", Photon.Pun.RpcTarget.All, coverViewId);
                    }
                    return;
                }
                return;
            }
            else if (outletState == OutletState.Zapping)
            {
                zappingTimer += Time.deltaTime;

                // Once the ragdoll blend is complete, the right-hand IK is released; the hand is
                // then held by its parenting from InteractShock.
                if (myCharacter.ragdoll.PhysicsRagdollWeightPresetBlendTime() >= 1.0f)
                {
                    rightHandTarget = null;
                    GetCharacter().iKController.ForceNone();
                }

                // With zappingTime = 2, Zapped starts on the first frame where the accumulated
                // deltaTime reaches 2 seconds.
                if (zappingTimer >= zappingTime)
                {
                    SetOutletState(OutletState.Zapped);
                }
                return;
            }
            else if (outletState == OutletState.PluggingIn)
            {
                if (GetCharacter().iKController.GetRightHandWeight() >= 1f)
                {
                    SetOutletState(OutletState.Plugged);
                }
                return;
            }
            else if (outletState == OutletState.Plugged)
            {
                // If the outlet is entered again while Plugged, the character immediately reaches
                // for the plug to unplug it.
                SetOutletState(OutletState.Unplugging);
                return;
            }
            else if (outletState == OutletState.Unplugging)
            {
                // Unplugging finishes when the right hand reports Stretched, not by IK weight.
                if (GetCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched)
                {
                    SetOutletState(OutletState.Unplugged);
                }
                return;
            }

            Item character_item = GetCharacter().inventory.curItem;

            if (character_item != null)
            {
                // The cover check runs on every client, so Covering starts locally everywhere
                // without an RPC.
                if (character_item is OutletCover)
                {
                    SetOutletState(OutletState.Covering);
                    return;
                }
            }
            if (GetCharacter().phoView.IsMine)
            {
                if(character_item != null)
                {
                    if (character_item is Fork)
                    {
                        phoView.RPC("OutletDeathRPC", Photon.Pun.RpcTarget.All);
                        return;
                    }
                    else if(character_item is PowerPlug)
                    {
                         phoView.RPC("PlugMe", Photon.Pun.RpcTarget.All);
                         return;
                    }
                }

                // With an empty hand or any other item, the owner shrugs and leaves the outlet.
                GetCharacter().animController.SetTrigger("Shrug");
                ExitVehicle();
            }
        }

        protected override void FixedUpdateControllingState()
        {
            if (outletState == OutletState.Zapping)
            {
                timer += Time.deltaTime * 0.5f;
                Character c = GetCharacter();
                // Resets the right hand's local transform every physics step to keep it on
                // handIKTargetZapping.
                c.bodyParts.ragdollRightHand.transform.LocalReset();

                // The world-up part oscillates between 0 and 100 every 0.2 s. For example, at 0.05
                // s PingPong(50, 100) = 50, giving -(50 - 100) = +50 upward, added to transform.up
                // * 100.
                Vector3 zapVector = (transform.up * 100f) + (-Vector3.up * (Mathf.PingPong((Time.time - zapStartTime) * 1000f, 100f) - 100f));

                c.bodyParts.ragdollRoot.AddForce(zapVector, ForceMode.Acceleration);
                c.bodyParts.ragdollLeftFoot.AddForce(zapVector, ForceMode.Acceleration);
                // The left hand uses the default Force mode, so its push depends on its mass,
                // unlike the Acceleration calls.
                c.bodyParts.ragdollLeftHand.AddForce(zapVector);
                c.bodyParts.ragdollRightFoot.AddForce(zapVector, ForceMode.Acceleration);
            }
        }

        protected override void ExitControllingState()
        {
            forceThirdPerson = false;
            base.ExitControllingState();
        }

        protected override bool ExitControllingStateCondition()
        {
            // Never leaves on its own; exits come only from the ExitVehicle calls in this class.
            return false;
        }

        /// <summary>
        /// Later SetUIInfo calls override earlier ones. With a held item and the outlet not
        /// Covered, "Cover" or "Insert &lt;name&gt;" replaces "Use"/"Unplug ".
        /// </summary>
        public override void Detected(Character c)
        {
            if (myPlug == null)
            {
                SetUIInfo(useOutlet);
            }
            else
            {
                SetUIInfo(unplug);
            }

            if (c.inventory.curItem != null)
            {
                if (outletState != OutletState.Covered)
                {
                    if (c.inventory.curItem is OutletCover)
                    {
                        SetUIInfo(coverOutlet);
                    }
                    else
                    {
                        SetUIInfo("Insert " + c.inventory.curItem.GetWELVERENName());
                    }
                }
            }

            base.Detected(c);
        }

        /// <summary>
        /// Assigns the state first, then applies that state's side effects. Some of these exit the
        /// vehicle or re-enter this method.
        /// </summary>
        private void SetOutletState(OutletState outletState)
        {
            this.outletState = outletState;

            if (outletState == OutletState.ForkingIn)
            {
                rightHandTarget = handIKTarget;
            }
            else if (outletState == OutletState.Covering)
            {
                rightHandTarget = plugHandTarget;
            }
            else if (outletState == OutletState.Covered)
            {
                PlaySound(coverSound);
                this.coveredMesh.SetActive(true);
                rightHandTarget = null;
                // Passes false to ExitVehicle, unlike the other exits here.
                ExitVehicle(false);
            }
            else if (outletState == OutletState.PluggingIn)
            {
                rightHandTarget = plugHandTarget;
            }
            else if (outletState == OutletState.Plugged)
            {
                // PlugIn uses the controlling character's held item, and SetPlug calls this method
                // again with Plugged.
                PlugIn();
                ExitVehicle();
            }
            else if (outletState == OutletState.Unplugging)
            {
                rightHandTarget = plugHandTarget;
            }
            else if (outletState == OutletState.Unplugged)
            {
                // UnplugMe already resets the state to None; the second call repeats that before
                // the hand target is cleared.
                UnplugMe(GetCharacter());
                SetOutletState(OutletState.None);
                rightHandTarget = null;
                ExitVehicle();
            }
            else if (outletState == OutletState.Zapping)
            {
                // Entering Zapping applies the buff, disables ragdoll gravity and fixes the arm.
                // It then pins the held item via LockItemInOutlet before parenting the hand via
                // InteractShock, and makes the character kinematic.
                forceThirdPerson = true;
                GetCharacter().buffManager.Buff(electrocudeBuff, -1f);
                GetCharacter().ragdoll.DisableGravity();
                GetCharacter().ragdoll.FixArm(true);
                timer = 0;
                zapStartTime = Time.time;
                LockItemInOutlet(GetCharacter());
                InteractShock(GetCharacter());
                largeShockEffect.Play();
                GetCharacter().animController.SetInteger(StaticStrings.WALKING, 0);
                GetCharacter().ragdoll.Play(3.5f);
                zappingTimer = 0;
                PlaySound(shockingSound, true);
                GetCharacter().SetKinematic(true);
            }
            else if (outletState == OutletState.Zapped)
            {
                GetCharacter().ragdoll.EnableGravity();
                GetCharacter().ragdoll.FixArm(false);
                GetCharacter().bodyParts.ragdollRightHand.GetComponent<ConfigurableJoint>().projectionMode = JointProjectionMode.PositionAndRotation;

                // Every ragdoll body's velocity is zeroed before the launch, so the VelocityChange
                // impulse alone sets the root's motion.
                Rigidbody[] rbs = GetCharacter().bodyParts.ragdollRoot.GetComponentsInChildren<Rigidbody>();

                foreach (Rigidbody rb in rbs)
                {
                    rb.velocity = Vector3.zero;
                }

                largeShockEffect.Stop();
                shockKill.Play();
                GetCharacter().SetKinematic(false);
                GetCharacter().bodyParts.ragdollRightHand.isKinematic = false;
                GetCharacter().bodyParts.ragdollRightHand.constraints = RigidbodyConstraints.None;
                GetCharacter().bodyParts.ragdollRoot.constraints = RigidbodyConstraints.None;
                GetCharacter().bodyParts.ragdollRoot.AddForce((transform.up * 12.0f) + (Vector3.up * 20.0f), ForceMode.VelocityChange);
                GetCharacter().effector.PlayEffector(Effects.EffectType.Smoke, -1);

                // Passes -101 as the health change and -1 as the second argument.
                GetCharacter().ChangeHealth(-101f, -1);

                Debug.LogError("ZAPPING ");
                ExitVehicle();
            }
        }
        [Photon.Pun.PunRPC]
        public void CoverOutlet(int outletCoverViewId)
        {
            // -1 skips removing ammo; otherwise the cover is looked up by its PhotonView ID on
            // each client.
            if (outletCoverViewId != -1)
            {
                OutletCover cover = PhotonView.Find(outletCoverViewId).GetComponent<OutletCover>();
                cover.LoseAmmo();
            }

            ExitVehicle();
            // Exits first, then Covered plays the sound, shows coveredMesh and exits again with
            // false.
            SetOutletState(OutletState.Covered);
        }

        void UpdateDynamicControls()
        {
            if (GetCharacter().inventory.curItem != null)
            {
                dynamicControls = new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction };
                // Any held item shows the "Use <name> on " prompt; empty hands clear the prompts.
                dynamicMessages = new string[] { "Use " + GetCharacter().inventory.curItem.GetWELVERENName() + " on " };
            }
            else
            {
                dynamicControls = null;
                dynamicMessages = null;
            }
        }

        void ClearDynamicControls()
        {
            dynamicControls = null;
            dynamicMessages = null;
        }

        [Photon.Pun.PunRPC]
        public void OutletDeathRPC()
        {
            // Starts the fork path on every client; UpdateControllingState moves it on to Zapping.
            SetOutletState(OutletState.ForkingIn);
        }

        void InteractShock(Character c)
        {
            // Parents the ragdoll right hand to the zapping target, makes it kinematic and maps
            // the position of the muscle at index 14, so the hand stays at the outlet.
            c.bodyParts.ragdollRightHand.transform.parent = handIKTargetZapping;
            c.ragdoll.puppetMaster.muscles[14].props.mapPosition = true;
            c.bodyParts.ragdollRightHand.isKinematic = true;

            c.bodyParts.ragdollRightHand.transform.LocalReset();
        }

        void LockItemInOutlet(Character character)
        {
            // lockedItem is the item captured in EnterControllingState; it is made undetectable
            // and snapped to forkStuckPos.
            lockedItem.SetStateUndetectable();

            if(lockedItem is Fork)
            {
                (lockedItem as Fork).OnStuckInOutlet();
            }

            lockedItem.transform.position = forkStuckPos.position;
            lockedItem.transform.rotation = forkStuckPos.rotation;
        }

        /// <summary>
        /// Checks run in order: exploded or Zapped hides the outlet from everyone. Holding a plug,
        /// or the outlet already having one, shows it only while nobody controls it, even when
        /// Covered. Otherwise the base rule applies and a Covered outlet stays hidden.
        /// </summary>
        public override bool IsDetectableByCharacter(Character detector)
        {
            if (isExploded)
            {
                return false;
            }

            if (this.outletState == OutletState.Zapped)
            {
                return false;
            }
            if (detector.inventory.curItem != null && detector.inventory.curItem is PowerPlug)
            {
                return GetCharacter() == null;
            }

            if (myPlug != null)
            {
                return GetCharacter() == null;
            }

            return base.IsDetectableByCharacter(detector) && outletState != OutletState.Covered;
        }

        [Photon.Pun.PunRPC]
        public void PlugMe()
        {
            // Runs on every client; UpdateControllingState then waits for the hand before reaching
            // Plugged.
            SetOutletState(OutletState.PluggingIn);
        }

        void PlugIn(Character character = null)
        {
            // Defaults to the controlling character; returns with no character or empty hands.
            if (character == null)
                character = GetCharacter();

            if (character == null)
                return;

            if (character.inventory.curItem == null)
                return;

            PowerPlug plugin = (PowerPlug)character.inventory.curItem;

            if (plugin != null)
            {
                SetPlug(plugin);
            }
        }

        public void SetPlug(PowerPlug toPlug)
        {
            myPlug = toPlug;

            // A null plug only clears the reference, moving a Plugged outlet back to None.
            if (myPlug == null)
            {
                if (outletState == OutletState.Plugged)
                {
                    SetOutletState(OutletState.None);
                }
                return;
            }

            (myPlug.myElectronic as Electronic).SetPower(true);
            myPlug.Drop();

            if (myPlug.startJoint)
                myPlug.startJoint.connectedMassScale = myPlug.connectedMassMultiplier;

            myPlug.SetStateUndetectable();
            myPlug.SetKinematic(true);
            myPlug.transform.position = plugPos.position;
            myPlug.transform.rotation = plugPos.rotation;

            SetOutletState(OutletState.Plugged);
        }

        [Photon.Pun.PunRPC]
        public void PlugInRPC(int characterViewId)
        {
            // Resolves the character by PhotonView ID on each client before plugging.
            Character c = PhotonView.Find(characterViewId).GetComponent<Character>();
            PlugIn(c);
        }

        public void UnplugMe(Character unplugger)
        {
            if (myPlug == null)
                return;

            Debug.LogError("UNPLUGGING THIS BOI!");

            (myPlug.myElectronic as Electronic).SetPower(false);

            myPlug.InteractRPC(unplugger.phoView.ViewID);
            myPlug = null;
            SetOutletState(OutletState.None);
        }
    }
}
