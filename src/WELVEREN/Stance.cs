/*
 * Tracks whether a character stands or crawls, and swaps the matching collider and trigger pair as
 * the stance changes. Requests from the stance button, stance zones and the network go through
 * SetTargetStance, which records the goal and enters the Changing state. The per-frame Update then
 * grows the incoming collider, and after changeTime SetStanceState commits the final collider set.
 * SetCharacter must be called first, since Update and the setters read the character. The most
 * recently added stance zone dictates the stance, and leaving the last zone restores the stance
 * held before entering any.
 */
using UnityEngine;
using Homebrew;
using System.Collections.Generic;
namespace WELVEREN
{
    [System.Serializable]
    public class Stance
    {
        /// <summary>
        /// Scale used for an inactive or shrunken collider; colliders grow from this to
        /// Vector3.one.
        /// </summary>
        Vector3 smallScale = new Vector3(0.05f, 0.05f, 0.05f);
        /// <summary>
        /// Seconds the Changing state lasts before the target stance is committed.
        /// </summary>
        float changeTime = 0.5f;
        Character myCharacter;
        public enum StanceState
        {
            Standing = 0,
            Crawling = 1,
            Changing = 2
        };
        [SerializeField]
        StanceState stanceState;
        public Collider standing, proning, pronejumpCollider;
        public CharacterCollider standingTrigger, proningTrigger;
        public Collider curCollider;
        public CharacterCollider curTrigger;
        [HeaderAttribute("Third Person Camera Positions")]
        public Transform standingTpsCamPos, proningTpsCamPos, tpsCameraTarget;
        Vector3 tpsPrev;
        Transform tpsTarget;
        bool changingStance;
        float changeTimer;
        [SerializeField]
        StanceState targetStance;
        /// <summary>
        /// Runs from 0 to 1 after a ragdoll ends and scales how fast colliders grow; see
        /// Update_Ragdolling.
        /// </summary>
        float ragdollScaleTime = 0;
		/// <summary>
		/// One-shot flag: the first standing frame of a Baby requests a crawl, and the flag clears
		/// even if that request is refused.
		/// </summary>
		bool makeBabyCrawl = true;
        float babyCanStand = .25f;
        float daddyCanStand = 1.9f;
        [SerializeField, Homebrew.Foldout("Debug", false)]
        List<StanceZone> stanceZones = new List<StanceZone>();
        bool tempStandingForClimb = false;
        public LayerMask standLayerMask;
        StanceState preZoneState;
        public void SetCharacter(Character mine)
        {
            myCharacter = mine;
            // Force skips the same-target check, so the serialized targetStance is applied on
            // setup even though it already equals the stored value.
            SetTargetStance(targetStance, true);
        }
        public void Update()
        {
            if (myCharacter.myVehicle != null)
            {
                // In a vehicle that sets useTargetStance, the stance jumps straight to the
                // vehicle's target and skips the timed growth.
                if (myCharacter.myVehicle.useTargetStance && stanceState != myCharacter.myVehicle.targetStance)
                {
                    if (stanceState != StanceState.Changing)
                    {
                        SetTargetStance(myCharacter.myVehicle.targetStance, false);
                        SetStanceState(myCharacter.myVehicle.targetStance);
                    }
                }
            }
            else
            {
                if (stanceZones.Count > 0)
                {                    
                    // The last entry in the zone list wins, and StanceButtonDown ignores input
                    // while any zone is present.
                    SetTargetStance(stanceZones[stanceZones.Count - 1].TargetStance);
                }
            }
            Update_Ragdolling();
            Update_ProneJumpCollider();
            if (stanceState != StanceState.Changing)
            {
                if (myCharacter.myVehicle == null)
                {
                    //this happens for when we get out of a vehicle, basically. Get the collider back on, if we weren't changing stance...
                    curCollider.enabled = true;
                    // The raw button state is passed every frame; while standing temporarily for a
                    // climb, the button is ignored until climbing ends.
                    if (!tempStandingForClimb)
                    {
                        StanceButtonDown(myCharacter.controls.changeStance);
                    }
                    else
                    {
                        if (myCharacter.movement.GetMovementState() != Movement.MovementState.Climbing)
                        {
                            tempStandingForClimb = false;
                        }
                    }
                    if (stanceState == StanceState.Standing)
                    {
                        if (makeBabyCrawl)
                        {
                            if (myCharacter.characterType == CharacterType.Baby)
                            {
                                StanceButtonDown(true);
                                makeBabyCrawl = false;
                            }
                        }
                        standing.enabled = true;
                        standing.gameObject.SetActive(true);
                        proning.enabled = false;
                        proning.gameObject.SetActive(false);
                        proningTrigger.myCollider.gameObject.SetActive(false);
                        proningTrigger.myCollider.enabled = false;
                       

                    }
                    else
                    {
                        // Crawling into a climb requests a stand and returns before the prone
                        // colliders are re-enabled; tempStandingForClimb then blocks the button
                        // until the climb is over.
                        if (myCharacter.movement.GetMovementState() == Movement.MovementState.Climbing)
                        {
                            tempStandingForClimb = true;
                            StanceButtonDown(true);
                            return;
                        }

                        proning.enabled = true;
                        proning.gameObject.SetActive(true);
                        standing.enabled = false;
                        standing.gameObject.SetActive(false);
                        standingTrigger.myCollider.gameObject.SetActive(false);
                        standingTrigger.myCollider.enabled = false;
                        
                    }
                }
            }
            else
            {
                changeTimer += Time.deltaTime;
                if (targetStance == StanceState.Crawling)
                {
                    // The incoming collider grows by changeTimer * 4 * ragdollScaleTime. With
                    // ragdollScaleTime at 1 it reaches full size at 0.25 s, and during a ragdoll
                    // it stays at smallScale.
                    proning.transform.localScale = Vector3.Lerp(smallScale, Vector3.one, changeTimer * 4 * ragdollScaleTime);
                    proningTrigger.transform.localScale = Vector3.Lerp(smallScale, Vector3.one, changeTimer * 4 * ragdollScaleTime);
                    proning.enabled = true;
                    proning.gameObject.SetActive(true);
                }
                else
                {
                    standing.transform.localScale = Vector3.Lerp(smallScale, Vector3.one, changeTimer * 4 *  ragdollScaleTime);
                    standingTrigger.transform.localScale = Vector3.Lerp(smallScale, Vector3.one, changeTimer * 4 * ragdollScaleTime);
                    standing.enabled = true;
                    standing.gameObject.SetActive(true);
                }
                // After changeTime (0.5 s) the target is committed, and SetStanceState sets the
                // final scales and enables the right triggers.
                if (changeTimer >= changeTime)
                {
                    SetStanceState(targetStance);
                }
            }
        }
        /// <summary>
        /// A stance change is allowed with nothing held, or with an item whose
        /// AllowCharacterMovement is true.
        /// </summary>
        bool ItemAllowsStanceChange() {
            return myCharacter.inventory.curItem == null || myCharacter.inventory.curItem.AllowCharacterMovement;
            
        }
        /// <summary>
        /// Acts only on a pressed button, only when grounded, not for a Baby in DaddysNightmare,
        /// and only outside any stance zone. Standing toggles to crawling; crawling toggles to
        /// standing only if CanStand finds headroom; a press during Changing does nothing.
        /// </summary>
        void StanceButtonDown(bool buttonDown)
        {
            if (!ItemAllowsStanceChange())
                return;
            if (!myCharacter.movement.IsGrounded())
            {
                return;
            }
            if(myCharacter.characterType == CharacterType.Baby && GameMode.instance is DaddysNightmare)
            {
                return;
            }
            if (stanceZones.Count > 0)
                return;
            if (buttonDown)
            {
                if (stanceState == StanceState.Standing)
                {
                    SetTargetStance(StanceState.Crawling);
                }
                else
                {
                    if (stanceState == StanceState.Crawling)
                    {
                        if (!CanStand())
                            return;
                        SetTargetStance(StanceState.Standing);
                    }
                    else
                        return;
                }
            }
        }
        /// <summary>
        /// Entering Changing only resets the timer. Entering Standing or Crawling activates that
        /// collider and trigger at full scale, shrinks and disables the other pair, repoints
        /// curCollider and curTrigger, and refreshes the ragdoll root offset. Setting the current
        /// state again returns at once.
        /// </summary>
        void SetStanceState(StanceState newStance)
        {
            if (newStance == stanceState)
                return;
            stanceState = newStance;
            if (stanceState == StanceState.Changing)
            {
                changeTimer = 0;
                return;
            }
            if (newStance == StanceState.Crawling)
            {
                standing.gameObject.SetActive(false);
                standing.enabled = false;
                standing.transform.localScale = smallScale;
                standingTrigger.transform.localScale = smallScale;
                proning.gameObject.SetActive(true);
                proning.enabled = true;
                proning.transform.localScale = Vector3.one;
                proningTrigger.transform.localScale = Vector3.one;
                standingTrigger.myCollider.gameObject.SetActive(false);
                standingTrigger.myCollider.enabled =false;
                proningTrigger.myCollider.gameObject.SetActive(true);
                proningTrigger.myCollider.enabled = true;

                curCollider = proning;
                curTrigger = proningTrigger;
                myCharacter.ragdoll.SetRagdollRootOffset();
            }
            else
            {
                if (newStance == StanceState.Standing)
                {
                    standing.gameObject.SetActive(true);
                    standing.enabled = true;
                    standing.transform.localScale = Vector3.one;
                    standingTrigger.transform.localScale = Vector3.one;
                    proning.gameObject.SetActive(false);
                    proning.enabled = false;
                    proning.transform.localScale = smallScale;
                    proningTrigger.transform.localScale = smallScale;

                    standingTrigger.myCollider.gameObject.SetActive(true);
                    standingTrigger.myCollider.enabled = true;
                    proningTrigger.myCollider.gameObject.SetActive(false);
                    proningTrigger.myCollider.enabled = false;

                    curCollider = standing;
                    curTrigger = standingTrigger;
                    myCharacter.ragdoll.SetRagdollRootOffset();
                }
            }
        }
        /// <summary>
        /// Records the goal stance and enters Changing, then sets the camera anchor and animator
        /// flags for that direction. Without force, a goal that is already targeted or already held
        /// is ignored, and Changing is never accepted as a goal. Because SetStanceState returns
        /// early when already Changing, retargeting mid-change keeps the running timer rather than
        /// restarting it.
        /// </summary>
        void SetTargetStance(StanceState newStance, bool force = false)
        {
            if (!force)
            {
                if (targetStance == newStance)
                    return;
                if (newStance == stanceState)
                    return;
            }
            if (newStance == StanceState.Changing)
                return;
            targetStance = newStance;
            SetStanceState(StanceState.Changing);

            if (newStance == StanceState.Standing)
            {
                MoveTPSTarget(standingTpsCamPos);
                myCharacter.animController.SetBool("ProneToStand", true);
                myCharacter.animController.SetBool("StandToProne", false);
                myCharacter.animController.SetInteger("Stance", 0);
            }
            else
            {
                if (newStance == StanceState.Crawling)
                {
                    MoveTPSTarget(proningTpsCamPos);
                    myCharacter.animController.SetBool("StandToProne", true);
                    myCharacter.animController.SetBool("ProneToStand", false);
                    myCharacter.animController.SetInteger("Stance", 1);
                }
            }
        }
        
        /// <summary>
        /// Casts upward a sphere with the standing capsule's radius, starting half a radius above
        /// the character's position. The cast reaches 1.9 units for a Daddy and 0.25 for anyone
        /// else, against standLayerMask. No hit, or a hit on something with a Rigidbody, counts as
        /// room to stand; any other hit blocks. standing must be a CapsuleCollider for its radius
        /// to be read.
        /// </summary>
        public bool CanStand()
        {
            RaycastHit hit;
            float radSize = (standing as CapsuleCollider).radius;
            if (Physics.SphereCast(myCharacter.transform.position + (Vector3.up * radSize * 0.5f), radSize,
                Vector3.up, out hit, myCharacter.characterType == CharacterType.Daddy ? daddyCanStand : babyCanStand, standLayerMask)) {
                if (hit.rigidbody)
                    return true;
                return false;
            }
                return true;
        }

        void SetColliderRotation() {
            if (myCharacter.iKController.transform.rotation != curCollider.transform.rotation) {
                curCollider.transform.rotation = myCharacter.iKController.transform.rotation;
            }
        }

        /// <summary>
        /// Stores the camera target's current position and the next anchor transform.
        /// </summary>
        void MoveTPSTarget(Transform next)
        {
            tpsPrev = tpsCameraTarget.position;
            tpsTarget = next;
        }
        public StanceState GetCurrentStance()
        {
            return stanceState;
        }
        public StanceState GetTargetStance()
        {
            return targetStance;
        }
        /// <summary>
        /// Applies a remote goal unless it is already the local target or the current stance.
        /// </summary>
        public void ReceivedNetworkStance(StanceState receivedTargetStance)
        {
            if (targetStance != receivedTargetStance)
            {
                if (stanceState != receivedTargetStance)
                {
                    SetTargetStance(receivedTargetStance);
                }
            }
        }
        /// <summary>
        /// Uses the same non-forced path, so it does nothing if already crawling or heading there,
        /// but it bypasses the button's grounded, item and zone checks.
        /// </summary>
        public void ForceToCrawl()
        {
            SetTargetStance(StanceState.Crawling);
        }
        void Update_ProneJumpCollider()
        {
        }
        /// <summary>
        /// While ragdolling, ragdollScaleTime is 0; afterwards it climbs by 4 per second, clamped
        /// to 1, so colliders regrow from smallScale to full size over 0.25 s. Outside Changing it
        /// scales the current collider and trigger directly. Once fully grown with ragdoll state
        /// NONE, the ragdoll colliders are set as triggers on every frame.
        /// </summary>
        void Update_Ragdolling()
        {
            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
            {
                ragdollScaleTime = 0;
            }
            else
            {
                ragdollScaleTime += Time.deltaTime * 4;
            }
            ragdollScaleTime = Mathf.Clamp(ragdollScaleTime, 0f, 1f);
            if (stanceState != StanceState.Changing)
            {
                curCollider.transform.localScale = Vector3.Lerp(smallScale, Vector3.one, ragdollScaleTime);
                if (curTrigger)
                {
                    curTrigger.transform.localScale = Vector3.Lerp(smallScale, Vector3.one, ragdollScaleTime);
                }
            }
            if (ragdollScaleTime >= 1)
            {
                if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE)
                {
                    myCharacter.ragdoll.SetRagdollCollidersAsTrigger(true);
                }
            }
        }

        /// <summary>
        /// Duplicates are ignored, and the stance before the first zone is saved so it can be
        /// restored.
        /// </summary>
        public void AddStanceZone(StanceZone zone)
        {
            if (!stanceZones.Contains(zone))
            {
                if (stanceZones.Count == 0)
                {
                    preZoneState = stanceState;
                }
                stanceZones.Add(zone);
            }
        }
        /// <summary>
        /// When the list ends up empty, even after removing a zone that wasn't listed, the pre-zone
        /// stance is requested again.
        /// </summary>
        public void RemoveStanceZone(StanceZone zone)
        {
            stanceZones.Remove(zone);
            if (stanceZones.Count == 0)
            {
                SetTargetStance(preZoneState);
            }        
        }

    }
}
