/*
 * Handles a wall outlet that characters use with whatever they hold. An empty hand or an
 * unsupported item makes the character shrug, a fork zaps the holder, a cover closes the outlet, a
 * plug is seated in it, and a vacuum or BabyDisably is attached so its battery is stored for
 * charging. Interact checks the held item on the owning client before the base interaction runs,
 * and UpdateInteracting completes the interaction as soon as outletState is no longer Stretching.
 * CompleteInteraction then sends one Photon RPC to all clients so every copy applies the same
 * change. outletState, myPlug and batteryToCharge together decide detection and prompts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using WELVEREN;
using Homebrew;
using System.Linq;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Its Electronic part reports power as always on.
    /// </summary>
    public class PowerOutlet_Interactable : Interactable, Electronic
    {
        //Included in the WELVEREN namespace
        //Is attached to the power outlet

        public enum OutletState
        {
            /// <summary>
            /// Idle state; only None and Plugged let a character detect the outlet, as
            /// IsDetectableByCharacter shows.
            /// </summary>
            None,
            /// <summary>
            /// Set while a character reaches toward the outlet; once it changes, UpdateInteracting
            /// ends the interaction.
            /// </summary>
            Stretching,
            Zapped,
            /// <summary>
            /// Nothing here returns Covered to None, so a covered outlet stays hidden from
            /// detection.
            /// </summary>
            Covered,
            Plugged
        }

        /// <summary>
        /// Points given when a baby is electrocuted, with the held item's GetWELVERENName result
        /// followed by message as the award text.
        /// </summary>
        [SerializeField]
        private int electrocutePoints = 500;
        /// <summary>
        /// The leading space separates this text from the item name it is appended to.
        /// </summary>
        [SerializeField]
        private string message = " In Outlet";
        /// <summary>
        /// Given with brokeMessage instead when the zapped character is not a baby.
        /// </summary>
        [SerializeField]
        private int brokeOutletPoints = 50;
        [SerializeField]
        private string brokeMessage = "Broke Outlet";

        [Foldout("Debug (PowerOutlet)", false)]
        [SerializeField]
        private OutletState outletState;

        [Foldout("Outlet Properties", false)]
        [SerializeField]
        private ElectrocudeBuff electrocudeBuff;
        [Foldout("Outlet Properties", false)]
        [SerializeField]
        private ParticleSystem largeShockEffect;
        [SerializeField]
        [Foldout("Outlet Properties", false)]
        private ParticleSystem shockKill;
        [Foldout("Outlet Properties", false)]
        public GameObject coveredMesh;
        [Foldout("Outlet Properties", false)]
        public HandTarget forkStuckHandTarget;
        [Foldout("Outlet Properties", false)]
        public HandTarget plugHandTarget;
        [Foldout("Outlet Properties", false)]
        public HandTarget vacuumPlugHandTarget;

        /// <summary>
        /// Length in seconds of the shaking loop in ElectrocudeCharacter, counted in fixed time
        /// steps.
        /// </summary>
        private float zappingTime = 2f;
        /// <summary>
        /// Time the zap began; the shaking force oscillates on the time elapsed since then.
        /// </summary>
        private float zapStartTime;

        private static string shockingSound = "Baby_Electrocution";
        private static string coverSound = "PowerOutlet_Cover_On";
        /// <summary>
        /// Prompt prefix; the trailing space separates it from the held item's name.
        /// </summary>
        private string insert = "Insert ";
        private static string coverOutlet = "Cover";
        private static string useOutlet = "Use";
        private static string unplug = "Unplug ";

        [Foldout("Outlet Properties", false)]
        [SerializeField]
        Explosion fullExplosion;
        [Foldout("Outlet Properties", false)]
        public MeshFilter mainMeshFilter;
        [Foldout("Outlet Properties", false)]
        public Mesh explodedMesh;

        [SerializeField]
        [Foldout("Debug (PowerOutlet)", false)]
        PowerPlug myPlug;

        /// <summary>
        /// Guards Explode so the explosion object and mesh swap happen once.
        /// </summary>
        bool isExploded = false;

        /// <summary>
        /// Set while a vacuum or BabyDisably battery is attached; any non-null value hides the
        /// outlet from detection.
        /// </summary>
        Battery batteryToCharge;

        public bool IsPoweredOn()
        {
            return true;
        }

        public void SetPower(bool state)
        {
        }
        public bool IsExploded()
        {
            return isExploded;
        }
        public void Explode()
        {
            // Repeat calls return here, so the explosion is activated only once.
            if (isExploded) return;

            Debug.Log("Power outlet exploded");
            fullExplosion.gameObject.SetActive(true);
            isExploded = true;
            mainMeshFilter.mesh = explodedMesh;
        }

        public PowerPlug GetPlug()
        {
            return null;
        }
        /// <summary>
        /// Passing null clears the battery, which makes the outlet detectable again.
        /// </summary>
        public void SetBatteryTo(Battery battery)
        {
            batteryToCharge = battery;
        }

        public override void Detected(Character c)
        {
            // Later SetUIInfo calls override earlier ones: Use or Unplug depends on the plug, then
            // Cover or Insert plus the item name wins when an item is held and the outlet is not
            // covered.
            if (myPlug == null)
                SetUIInfo(useOutlet);
            else SetUIInfo(unplug);

            if (c.inventory.curItem != null && outletState != OutletState.Covered)
            {
                if (c.inventory.curItem is OutletCover)
                {
                    SetUIInfo(coverOutlet);
                }
                else SetUIInfo(insert + c.inventory.curItem.GetWELVERENName());
            }
                

            base.Detected(c);
            base.Detected(c);
        }

        public override void Interact(Character character)
        {
            Item itemHeld = character.inventory.curItem;

            rightHandTarget = forkStuckHandTarget;
            // Only the owning client validates the held item; remote copies go straight to the
            // base interaction. The right hand aims at the fork pose by default.
            if (character.phoView.IsMine)
            {
                //First interaction
                if (myPlug == null && (itemHeld == null || (!(itemHeld is Fork) && !(itemHeld is PowerPlug) && !(itemHeld is OutletCover) && !(itemHeld is Vacuum) && !(itemHeld is BabyDisably))))
                {
                    // Reached with no plug seated and an empty hand or an item other than fork,
                    // plug, cover, vacuum or BabyDisably; the shrug returns before the base
                    // interaction starts.
                    character.animController.SetTrigger("Shrug");
                    return;
            }

                //Fork-Zapping
                if (itemHeld is Fork)
                {
                    // A fork whose canStabOutlet flag is false is refused the same way.
                    if (!itemHeld.GetComponent<Fork>().canStabOutlet)
                    {
                        character.animController.SetTrigger("Shrug");
                        return;
                    }
                }
                else if (itemHeld is OutletCover)
                {
                    // A cover with no ammo left cannot cover the outlet.
                    if (itemHeld.GetComponent<OutletCover>().CurAmmo < 1)
                    {
                        character.animController.SetTrigger("Shrug");
                        return;
                    }
                }
                else if (itemHeld is Vacuum || itemHeld is BabyDisably)
                {
                    // Vacuum and BabyDisably reach with the plug pose instead of the fork pose.
                    rightHandTarget = vacuumPlugHandTarget;
                }
            }
            base.Interact(character);

        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // An attached battery hides the outlet. Otherwise it is detectable only while None or
            // Plugged, so Stretching, Zapped and Covered outlets cannot be chosen.
            if (batteryToCharge != null) return false;
            return base.IsDetectableByCharacter(detector) && (outletState == OutletState.None || outletState == OutletState.Plugged);
        }

        void SetOutletState(OutletState outletState)
        {
            this.outletState = outletState;
        }

        protected override void Update()
        {
            base.Update();

            // When a seated plug is held by a character again, the reference is dropped. On a
            // later frame, with no plug and the state still Plugged, the state returns to None.
            if (myPlug != null)
            {
                if (myPlug.myCharacter != null)
                {
                    myPlug = null;
                    return;
                }
            }
            else if (outletState == OutletState.Plugged)
                SetOutletState(OutletState.None);
        }

        protected override void EnterInteractingState()
        {
            base.EnterInteractingState();

            // Stretching keeps the interaction open until something changes the state.
            SetOutletState(OutletState.Stretching);
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();
            if (outletState != OutletState.Stretching)
                CompleteInteraction();
        }

        protected override void CompleteInteraction()
        {
            // Only the interacting character's owner picks the outcome and broadcasts it, so each
            // action runs once on every client. A seated plug takes priority: it is detached and
            // passed to the character through the plug's own Interact.
            if (Interacting.phoView.IsMine)
            {
                if (myPlug != null)
                {
                    myPlug.SetOutlet(null);
                    myPlug.Interact(Interacting);
                }
                else if (Interacting.inventory.curItem is Fork)
                {
                    // Both view IDs are sent so every client can find the same character and fork.
                    phoView.RPC("ZapCharacter", RpcTarget.All, Interacting.phoView.ViewID, Interacting.inventory.curItem.phoView.ViewID);
                }
                else if (Interacting.inventory.curItem is OutletCover)
                {
                    // Ammo is checked again at completion; with none left, no RPC is sent.
                    if (Interacting.inventory.curItem.GetComponent<OutletCover>().CurAmmo >= 1)
                        phoView.RPC("CoverOutlet", RpcTarget.All, Interacting.inventory.curItem.phoView.ViewID);
                }
                else if (Interacting.inventory.curItem is PowerPlug)
                {
                    phoView.RPC("PlugOutlet", RpcTarget.All, Interacting.inventory.curItem.phoView.ViewID);
                }
                else if (Interacting.inventory.curItem is Vacuum)
                {
                    phoView.RPC("PlugVacuum", RpcTarget.All, Interacting.inventory.curItem.phoView.ViewID);
                }
                else if (Interacting.inventory.curItem is BabyDisably)
                {
                    phoView.RPC("PlugDisably", RpcTarget.All, Interacting.inventory.curItem.phoView.ViewID);
                }
            }

            // Only a state still at Stretching is reset to None, so a Zapped, Covered or Plugged
            // state set by the RPCs is kept.
            if(outletState == OutletState.Stretching)
                SetOutletState(OutletState.None);

            base.CompleteInteraction();
        }

        [PunRPC]
        public void CoverOutlet(int outletCoverViewId)
        {
            // An ID of -1 skips taking ammo from a cover item; the outlet is still covered.
            if (outletCoverViewId != -1)
                PhotonView.Find(outletCoverViewId).GetComponent<OutletCover>().LoseAmmo();
            PlaySound(coverSound);
            coveredMesh.SetActive(true);
            SetOutletState(OutletState.Covered);
        }

        [PunRPC]
        public void PlugOutlet(int plugId)
        {
            PowerPlug tempPlug = PhotonView.Find(plugId).GetComponent<PowerPlug>();
            myPlug = tempPlug;
            // The plug is linked to this outlet, then dropped so it leaves the holder's hand
            // before being placed.
            myPlug.SetOutlet(this);
            myPlug.Drop();
            if (myPlug.startJoint)
            {
                myPlug.startJoint.connectedMassScale = myPlug.connectedMassMultiplier;
            }
            // Made undetectable and kinematic so it stays at the plug target pose instead of
            // falling.
            myPlug.SetStateUndetectable();
            myPlug.SetKinematic(true);
            myPlug.transform.position = plugHandTarget.transform.position;
            myPlug.transform.rotation = plugHandTarget.transform.rotation;
            

            SetOutletState(OutletState.Plugged);
        }
        /// <summary>
        /// Lets the plug detach itself; Update then returns a Plugged state to None.
        /// </summary>
        public void ClearPlug()
        {
            myPlug = null;
        }

        [PunRPC]
        public void ZapCharacter(int characterId, int itemId)
        {
            // Runs on every client, and each client starts its own electrocution coroutine and
            // swaps in the exploded mesh.
            Character c = PhotonView.Find(characterId).GetComponent<Character>();
            Item itemHeld = PhotonView.Find(itemId).GetComponent<Item>();

            
            StartCoroutine(ElectrocudeCharacter(c, itemHeld));

            mainMeshFilter.mesh = explodedMesh;

            // Zapped hides the outlet from detection from now on.
            SetOutletState(OutletState.Zapped);
        }

        [PunRPC]
        public void PlugVacuum(int vacuumId)
        {
            Vacuum tempVac = PhotonView.Find(vacuumId).GetComponent<Vacuum>();
            tempVac.Drop();
            tempVac.SetOutlet(this);
            // The stored battery hides the outlet from detection until SetBatteryTo clears it.
            batteryToCharge = tempVac.battery;
        }

        [PunRPC]
        public void PlugDisably(int vacuumId)
        {
            BabyDisably tempDisably = PhotonView.Find(vacuumId).GetComponent<BabyDisably>();
            tempDisably.Drop();
            tempDisably.SetOutlet(this);
            // The battery comes from the BabyDisably's own component rather than from a field.
            batteryToCharge = tempDisably.GetComponent<Battery>();
        }

        void LockItemInOutlet(Item toLock)
        {
            // Dropped first so the item leaves the hand, then made undetectable and moved to the
            // fork stuck pose.
            toLock.Drop();
            toLock.SetStateUndetectable();
            if (toLock is Fork)
            {
                (toLock as Fork).OnStuckInOutlet();
            }
            toLock.transform.position = forkStuckHandTarget.transform.position;
            toLock.transform.rotation = forkStuckHandTarget.transform.rotation;
        }

        IEnumerator ElectrocudeCharacter(Character c, Item toLock)
        {
            // Pins the character to the outlet: buff applied, gravity off, arm fixed, and the
            // right hand parented to rightHandTarget and made kinematic so it stays on the outlet.
            c.buffManager.Buff(electrocudeBuff);
            c.ragdoll.DisableGravity();
            c.ragdoll.FixArm();


            zapStartTime = Time.time;
            LockItemInOutlet(toLock);

            c.bodyParts.ragdollRightHand.transform.parent = rightHandTarget.transform;

            c.ragdoll.puppetMaster.muscles[14].props.mapPosition = true;
            c.bodyParts.ragdollRightHand.isKinematic = true;

            c.bodyParts.ragdollRightHand.transform.LocalReset();

            largeShockEffect.Play();

            c.animController.SetInteger(StaticStrings.WALKING, 0);
            c.ragdoll.Play(3.5f, false);

            PlaySound(shockingSound, true);

            c.SetKinematic(true);
            // The usable flags are saved and cleared for the duration, then restored at the end.
            bool dadUsable = c.DaddyUseable;
            bool babyUsable = c.BabyUseable;

            c.BabyUseable = c.DaddyUseable = false;

            // The timer grows by fixedDeltaTime and the loop yields once per fixed update, so it
            // runs for zappingTime of physics steps; at 0.02 s steps that is 100 passes.
            float timer = 0;
            while (timer < zappingTime)
            {
                timer += Time.fixedDeltaTime;
                c.bodyParts.ragdollRightHand.transform.LocalReset();
                // The force is 100 along the outlet's up, plus a world-up term of 100 minus
                // PingPong(elapsed ms, 100). At 0 s that adds +100, at 0.05 s PingPong is 50 and
                // it adds +50, and at 0.1 s it adds 0.
                Vector3 amountToShock = transform.up * 100f + -Vector3.up * (Mathf.PingPong((Time.time - zapStartTime) * 1000f, 100f) - 100f);

                // VelocityChange on the root and both feet changes velocity regardless of mass;
                // the left hand gets the default Force mode.
                c.bodyParts.ragdollRoot.AddForce(amountToShock, ForceMode.VelocityChange);
                c.bodyParts.ragdollLeftFoot.AddForce(amountToShock, ForceMode.VelocityChange);
                c.bodyParts.ragdollLeftHand.AddForce(amountToShock);
                c.bodyParts.ragdollRightFoot.AddForce(amountToShock, ForceMode.VelocityChange);

                // Once the ragdoll blend weight reaches 1, the hand target is released and IK is
                // turned off.
                if (c.ragdoll.PhysicsRagdollWeightPresetBlendTime() >= 1f)
                {
                    rightHandTarget = null;
                    c.iKController.ForceNone();
                }
                // The last pass marks the outlet Zapped.
                if (timer >= zappingTime)
                {
                    SetOutletState(OutletState.Zapped);
                }
                yield return new WaitForFixedUpdate();
            }

            //Shut down electricity
            c.ragdoll.EnableGravity();
            // After the loop, physics is handed back: gravity on, arm freed, and every ragdoll
            // velocity zeroed so the shaking speed does not carry over.
            c.ragdoll.FixArm(false);

            c.bodyParts.ragdollRightHand.GetComponent<ConfigurableJoint>().projectionMode = JointProjectionMode.PositionAndRotation;
            foreach (Rigidbody r in c.bodyParts.ragdollRoot.GetComponentsInChildren<Rigidbody>())
                r.velocity = Vector3.zero;

            largeShockEffect.Stop();
            shockKill.Play();

            c.SetKinematic(false);
            c.bodyParts.ragdollRightHand.isKinematic = false;
            c.bodyParts.ragdollRightHand.constraints = RigidbodyConstraints.None;
            c.bodyParts.ragdollRoot.constraints = RigidbodyConstraints.None;

            // A final impulse throws the body away from the outlet and upward.
            c.bodyParts.ragdollRoot.AddForce(transform.up * 12f + Vector3.up * 20f, ForceMode.Impulse);
            c.effector.PlayEffector(Effects.EffectType.Smoke);

            
            // Health drops by 101. A baby scores electrocutePoints with the item name message; any
            // other character scores brokeOutletPoints.
            c.ChangeHealth(-101);
            if(c.characterType == CharacterType.Baby)
                GameMode.ScorePointPartyPoints(c, electrocutePoints, toLock.GetWELVERENName() + message);
            else GameMode.ScorePointPartyPoints(c, brokeOutletPoints, brokeMessage);

            c.DaddyUseable = dadUsable;
            c.BabyUseable = babyUsable;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(Item.ITEM_TAG))
            {
                PowerPlug otherPlug = other.GetComponentInParent<PowerPlug>();
                // A plug dropped or moved into the trigger plugs itself in. Only the plug's owner
                // sends the RPC, and only while the outlet has no plug.
                if (otherPlug && otherPlug.phoView.IsMine && myPlug == null)
                {
                    if (otherPlug.GetItemState() == Item.ItemState.BeingDropped || otherPlug.GetItemState() == Item.ItemState.BeingMoved)
                    {
                        phoView.RPC("PlugOutlet", RpcTarget.All, otherPlug.phoView.ViewID);
                    }
                }
            }
        }
    }

}
