/*
 * Runs a blender cup as a vehicle: a character enters, sits in the cup, and is blended when the
 * cup sits on a powered base. The Entering state moves the seat to a start point and passes at
 * once to Controlling. There, getInTimer plays out the get-in clip before blending is checked.
 * Once blending starts, babyBlendState blocks normal exit until the owning client's coroutine
 * kills the character on every client and leaves the vehicle. While not blending, the character is
 * ejected if the cup is used or put away.
 */
using System.Collections;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    public class BlenderVehicle : Vehicle {
        [SerializeField] BlenderCup myCup;
        [SerializeField] Transform positionInCup;
        
        [SerializeField] Animator blenderAnimator;

        [SerializeField, Foldout("Blender Properties")] private float GetInBlenderStateSpeed = 2;
        [SerializeField, Foldout("Blender Properties")] private AnimationClip GetInBlender;
        [SerializeField, Foldout("Blender Properties")] private AnimationClip blenderDeath;
        [SerializeField, Foldout("Blender Properties")] private Transform getInBlenderStartPosition;
        private float getInTimer;

        public BabyBlendState BlendingBabyState => babyBlendState;

        [Foldout("Blender Debug"), SerializeField] private BabyBlendState babyBlendState;
        /// <summary>
        /// Each change of blend state restarts getInTimer, so the get-in wait starts over.
        /// </summary>
        private void SetBabyBlendState(BabyBlendState babyBlendState) {
            this.babyBlendState = babyBlendState;
            if(babyBlendState == BabyBlendState.BlendingBaby) myCharacter.animController.SetTrigger("BlenderDeath");
            getInTimer = 0;
        }

        public enum BabyBlendState {
            None, BlendingBaby, Blended
        }

        private Vector3 originalSeatPosition;

        protected override void Awake() {
            base.Awake();
            originalSeatPosition = seat.localPosition;
        }

        private float goDownSpeed;
        protected override void EnterEnteringState() {
            base.EnterEnteringState();
            // The seat's local position is restored before being moved to the start point, so
            // offsets from an earlier ride do not carry over.
            seat.localPosition = originalSeatPosition;
            SetBabyBlendState(BabyBlendState.None);
            seat.position = getInBlenderStartPosition.position;
            // Rate that completes the death clip in one second of normalized progress; a 2-second
            // clip gives 0.5.
            goDownSpeed = 1f / blenderDeath.length;
        }
        
        protected override void UpdateEnteringState() {
        }
        protected override bool ExitEnteringStateCondition() {
            // Entering ends immediately; the get-in motion is timed inside the Controlling state
            // instead.
            return true;
        }

        protected override bool ExitControllingStateCondition() {
            // While a character is being blended or has been blended, the base exit rules are
            // bypassed and the rider cannot leave.
            if (babyBlendState != BabyBlendState.None) return false;
            return base.ExitControllingStateCondition();
        }

        protected override void VehicleUpdate(bool isMine) {
            base.VehicleUpdate(isMine);
            // The vehicle is pinned to the cup's anchor every update, so it follows the cup
            // wherever the cup moves.
            transform.position = positionInCup.position;
            transform.rotation = positionInCup.rotation;
        }

        protected override void LateUpdate() {
            base.LateUpdate();
            if (GetVehicleState() == VehicleState.Controlled && myCharacter != null) {
                // Keeps the riding character exactly at its parent's origin after other late
                // updates, so nothing drifts it out of the cup.
                myCharacter.transform.localPosition = Vector3.zero;
                myCharacter.transform.localRotation = Quaternion.identity;
            }
        }  

        protected override void UpdateControllingState() {
            base.UpdateControllingState();

            // Scaled by animator speed and GetInBlenderStateSpeed; with speed 1 and the default 2,
            // a 1-second GetInBlender clip has finished after 0.5 seconds.
            getInTimer += Time.deltaTime * myCharacter.animController.GetAnimatorSpeed() * GetInBlenderStateSpeed;
            if (getInTimer > GetInBlender.length)
            {
                // Blending needs the cup attached to a base that is powered on and no blend
                // already in progress.
                if (myCup.AttachedBase != null && myCup.AttachedBase.IsPoweredOn() && babyBlendState == BabyBlendState.None)
                {
                    // A character that cannot be destroyed is ejected instead of blended.
                    if (!myCharacter.CanBeDestroyed) {
                        ExitVehicle(true);
                        return;
                    } 
                    
                    SetBabyBlendState(BabyBlendState.BlendingBaby);
                    blenderAnimator.Play("BlendCharacter");
                    // Only the character's owner starts the kill timer and sends the Blend RPC, so
                    // the kill is issued once rather than once per client.
                    if (myCharacter.phoView.IsMine) {
                        StartCoroutine(WaitToKill(myCharacter));
                        myCup.phoView.RPC("Blend", RpcTarget.All, myCharacter.phoView.ViewID, (1f / blenderDeath.length));
                    }
                }
            }

            // Outside blending, the rider is ejected if the cup is being used, or if a character
            // holds the cup without it being their current item.
            if (babyBlendState == BabyBlendState.None)
            {
                if (myCup.GetItemState() == ItemState.BeingUsed) {
                    ExitVehicle(true);
                    return;
                }

                if (myCup.myCharacter != null && myCup.myCharacter.inventory.curItem != myCup && myCup.GetItemState() == ItemState.Held)
                {
                    ExitVehicle(true);
                    return;
                }
            }
        }

        private IEnumerator WaitToKill(Character c) {
            yield return new WaitForSeconds(blenderDeath.length);
            // The death is broadcast after the full death clip, so every client runs Blended for
            // the same character.
            phoView.RPC(nameof(Blended), RpcTarget.All, c.phoView.ViewID);
            ExitVehicle(true);
        }

        [PunRPC]
        public void Blended(int toBlend) {
            Debug.LogError("BLENDED");
            var character = PhotonView.Find(toBlend).GetComponent<Character>();
            character.Death();
            // Zero scale hides the dead character's body after Death runs.
            character.transform.localScale = Vector3.zero;
        }

        protected override void EnterNoneState() {
            SetBabyBlendState(BabyBlendState.None);
            // The dead flag and the character are read before the base call, so the same character
            // can be pointed back at this vehicle afterwards when it died here.
            var isdead = myCharacter.dead;
            var character = myCharacter;
            base.EnterNoneState();
            if (isdead) character.myVehicle = this;
        }
    }
}
