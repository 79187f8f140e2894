/*
 * A grabber that shoots out from the holder's hand toward whatever the holder aims at, then
 * carries the item or character it hits. Using it runs Grab, which raycasts from the camera on the
 * owning client. It then drives a state machine in UpdateBeingUsedState: Grabbing moves toward the
 * target, Holding keeps the grabber in front of the camera, and Returning waits before reaching
 * None. While Holding, PostStretchLateUpdate moves the controlled item with the grabber.
 * SetItemUnderControl releases the previous item before taking a new one. The stream syncs the
 * target point, the controlled item's view ID and the state, and remote copies replay the matching
 * transition.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace WELVEREN {
    public class ItemGrabber : Item, WELVERENItemController {

        public enum GrabState { None, Grabbing, Holding, Returning }
        #region Properties
        [SerializeField]
        [Foldout("Grabber Setup", false)]
        protected HandTarget grabbingHandTarget;
        [Foldout("Grabber Setup", false)]
        [SerializeField]
        GameObject grabberBrokenObject;

        [Foldout("Grabber Properties", false)]
        [SerializeField]
        protected float shootDistance = 1.25f;
        [Foldout("Grabber Properties", false)]
        [SerializeField]
        LayerMask raycastLayers = (1 << CHARACTER_LAYER) | (1 << ITEMLAYER);
        [SerializeField]
        [Foldout("Grabber Properties", false)]
        protected float shootSpeed = 10f;
        [Foldout("Grabber Properties", false)]
        [SerializeField]
        protected float holdingMoveLerpSpeed = 10f;
        [SerializeField]
        [Foldout("Grabber Properties", false)]
        protected float rotateSpeed = 720f;
        [SerializeField]
        [Foldout("Grabber Properties", false)]
        float holdDistance = 1.5f;
        [SerializeField]
        [Foldout("Grabber Properties", false)]
        float requiredHoldCharacterTime = 3f;
        [Foldout("Grabber Properties", false)]
        [SerializeField]
        float holdingRaycastOffset = 0.5f;
        [Foldout("Grabber Debug", false)]
        [SerializeField]
        GrabState p_grabState;
        [Foldout("Grabber Debug", false)]
        [SerializeField]
        Item p_itemUnderControl;
        public Item UnderControl { get { return p_itemUnderControl; } }
        public GrabState Grabbing { get { return p_grabState; } }
        /// <summary>
        /// Time spent in Returning before the state falls back to None.
        /// </summary>
        float releaseLength = 0.5f;
        float releaseTimer;

        #endregion

        #region BreakFree

        /// <summary>
        /// The timer grows by deltaTime times 4, so the eased pull on a character completes after
        /// 0.25 s.
        /// </summary>
        float initialLerp_speed = 4f;

        float initialLerp_timer;

        float holdCharacter_timer;
        /// <summary>
        /// Offset from the controlled item to the grabber, captured when holding starts.
        /// </summary>
        Vector3 holdOffset;
        Vector3 targetGrabPoint;
        protected Quaternion targetGrabRotation;
        protected bool targetPointWasCollider;

        #endregion
        protected override void InitializeControlMessages() {
            SetItemControlMessages(new string[]{ "Shoot", "Throw", "Drop"});
            SetItemControls(new GameControlSprite.Control[]{ GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop});
        }
        protected virtual void ClearControls() {
            SetItemControlMessages(null);
            SetItemControls(null);
        }

        protected virtual void ShowReleaseControls() {
            SetItemControlMessages(new string[] { "Release" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction });
        }

        #region States

        protected override void EnterBeingUsedState() {
            base.EnterBeingUsedState();
            Grab();
        }

        protected virtual void Grab() {
            // The timer is set before raycasting because SetItemUnderControl zeroes it when the
            // target is a character.
            holdCharacter_timer = requiredHoldCharacterTime;
            p_grabState = GrabState.Grabbing;
            rightHandTarget = Character.iKController.commonHandTargets.customTarget;
            Character.iKController.commonHandTargets.customTarget.position = grabbingHandTarget.transform.position;
            // On non-owning clients this does nothing; the target comes from the stream instead.
            RaycastForTargetItem();
        }

        protected virtual void Hold() {
            p_grabState = GrabState.Holding;
            // Recorded once, so the hold position keeps the grabber and item separation from the
            // moment of contact.
            holdOffset = base.transform.position - p_itemUnderControl.transform.position;
        }

        protected virtual void Return() {
            // Restores the default control prompts that ClearControls emptied when the grab
            // started.
            InitializeControlMessages();
            p_grabState = GrabState.Returning;
            SetItemUnderControl(null);
            rightHandTarget = null;
            leftHandTarget = null;

            ChildToHand();
        }

        protected virtual void SetItemUnderControl(Item toControl) {
            // The grabber can never control itself.
            if (toControl == this)
                return;
            if (p_itemUnderControl != null) {
                // Only non-character items were unparented and disabled by the grab, so only they
                // get their detectability and colliders restored; every item gets its controller
                // cleared.
                if (!(p_itemUnderControl is Character)) {
                    p_itemUnderControl.transform.parent = null;
                    p_itemUnderControl.SetStateDetectable();
                    p_itemUnderControl.colliders.Activate();
                }
                p_itemUnderControl.ClearController(this);
            }

            // The previous item is already released here; a target that is not detectable is then
            // refused without further changes.
            if (toControl != null && toControl.CurrentItemState != ItemState.Detectable)
                return;

            if (toControl != null && !(toControl is Character)) {
                toControl.SetStateUndetectable();
                toControl.colliders.Deactivate();
            }

            p_itemUnderControl = toControl;

            if (toControl != null) {
                ClearControls();
            }

            // The hit reticle animation plays only on the client that owns the holder.
            if (toControl != null && Character.phoView.IsMine) {
                Character.PlayerHUD.PlayHitReticleAnimation();
            }
            
            if (toControl is Character)
                holdCharacter_timer = 0;

            // Resetting the timer makes Update_ControlItem ease a newly grabbed character into
            // place again.
            initialLerp_timer = 0f;
        }

        void RaycastForTargetItem() {
            if (Character.phoView.IsMine) { 
                if(Physics.Raycast(myCharacter.cameras.GetCurrentPosition(), myCharacter.cameras.GetCurrentForwardVector(), out RaycastHit grabHit, shootDistance, raycastLayers)) {
                    Debug.Log("Raycast has landed!");
                    var item = grabHit.collider.GetComponentInParent<Item>();
                    // The holder's own character is ignored when the ray hits it.
                    if (item == myCharacter)
                        return;
                    SetItemUnderControl(item);
                } else {
                    // On a miss, the detection hit point becomes the target, with a rotation
                    // facing into its surface. If there is no collider, or the point is farther
                    // than shootDistance, it is replaced by a point shootDistance along the camera
                    // forward. For example, a wall 3 m away becomes a point 1.25 m ahead.
                    targetGrabPoint = Character.detection.RaycastHit.point;
                    targetGrabRotation = Quaternion.LookRotation(-Character.detection.RaycastHit.normal);
                    targetPointWasCollider = true;
                    if (Character.detection.RaycastHit.collider == null || Vector3.Distance(targetGrabPoint, Character.cameras.GetCurrentPosition()) > shootDistance) {
                        targetPointWasCollider = false;
                        targetGrabPoint = Character.cameras.GetCurrentPosition() + Character.cameras.forwardVector * shootDistance;
                    }
                }
            }
        }
        protected override void UpdateBeingUsedState() {
            base.UpdateBeingUsedState();
            switch (p_grabState) {
                case GrabState.Grabbing: {
                        SetRoomAsParent();
                        // Quaternion.Lerp clamps t to 1; at 60 fps, 720 times 0.0167 is about 12,
                        // so the grabber effectively snaps to the camera direction each frame.
                        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(myCharacter.cameras.forwardVector), Time.deltaTime * rotateSpeed);
                        if (p_itemUnderControl) {
                            // At shootSpeed 10 and 60 fps, it moves about 0.17 m per frame toward
                            // the item's center.
                            transform.position = Vector3.MoveTowards(transform.position, p_itemUnderControl.Center().position, Time.deltaTime * shootSpeed);
                            // Holding starts only when the grabber is within 0.5 m and the right
                            // arm reports a stretched state.
                            if (Vector3.Distance(transform.position, p_itemUnderControl.Center().position) < 0.5f && myCharacter.iKController.GetRightHandState() == IKController.HandState.Stretched)
                                Hold();
                        } else {
                            var t = targetGrabPoint;
                            transform.position = Vector3.MoveTowards(transform.position, t, Time.deltaTime * shootSpeed);
                            // MoveTowards lands exactly on the target once the remaining distance
                            // fits in one step, so exact equality ends the miss path.
                            if (transform.position == t)
                                Return();
                        }
                        Character.iKController.commonHandTargets.customTarget.position = grabbingHandTarget.transform.position;
                        Character.iKController.commonHandTargets.customTarget.rotation = grabbingHandTarget.transform.rotation;
                        break;
                    }
                case GrabState.Holding: {
                        holdCharacter_timer += Time.deltaTime;
                        if (holdCharacter_timer >= requiredHoldCharacterTime && p_itemUnderControl != null)
                            if (ControlMessages == null || ControlMessages.Length != 1)
                                ShowReleaseControls();
                        Vector3 targetHoldPoint = Character.detection.RaycastHit.point;
                        // A close detection hit is pulled back toward the camera by
                        // holdingRaycastOffset; otherwise the point is holdDistance ahead of the
                        // camera.
                        if (Vector3.Distance(targetHoldPoint, myCharacter.transform.position) < holdDistance)
                            targetHoldPoint -= myCharacter.cameras.forwardVector * holdingRaycastOffset;
                        else
                            targetHoldPoint = myCharacter.cameras.GetCurrentPosition() + myCharacter.cameras.forwardVector * holdDistance;
                        transform.position = Vector3.Lerp(transform.position, targetHoldPoint - holdOffset, Time.deltaTime * holdingMoveLerpSpeed);
                        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(myCharacter.cameras.forwardVector), Time.deltaTime * rotateSpeed);
                        Character.iKController.commonHandTargets.customTarget.position = grabbingHandTarget.transform.position;
                        Character.iKController.commonHandTargets.customTarget.rotation = grabbingHandTarget.transform.rotation;
                        // Only the owning client decides when to release; the others follow the
                        // synced state.
                        if (!Character.phoView.IsMine)
                            break;
                        if (Character.controls.actionDown && (holdCharacter_timer >= requiredHoldCharacterTime)) {
                            Return();
                        } else if (p_itemUnderControl && p_itemUnderControl.myCharacter != null) {
                            Return();
                        }
                        break;
                    }
                case GrabState.Returning: {
                        releaseTimer += Time.deltaTime;
                        // After 0.5 s in Returning the state becomes None, which lets
                        // ExitBeingUsedStateCondition end use.
                        if (releaseTimer >= releaseLength) {
                            p_grabState = GrabState.None;
                            releaseTimer = 0f;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        protected override void ExitBeingUsedState() {
            base.ExitBeingUsedState();
            rightHandTarget = null;
            leftHandTarget = null;
            // Releasing the item before reparenting restores it even when use ends mid-grab.
            SetItemUnderControl(null);
            ChildToHand();
            rightHandTarget = null;
            p_grabState = GrabState.None;

        }
        protected override bool ExitBeingUsedStateCondition() {
            // Use cannot end while any grab phase is active; the state must be None.
            return base.ExitBeingUsedStateCondition() && (p_grabState != GrabState.Returning && p_grabState != GrabState.Grabbing && p_grabState != GrabState.Holding);
        }
        #endregion
        #region Updates

        public override void PostStretchLateUpdate() {
            // The base late update and control of the item both run only while holding.
            if (p_grabState == GrabState.Holding) {
                base.PostStretchLateUpdate();
                if (p_itemUnderControl != null) { 
                    // The controller is reasserted every late update while the item is held.
                    p_itemUnderControl.SetController(this);
                    Update_ControlItem(p_itemUnderControl);
                }
            }
        }

        public void Update_ControlItem(Item toControl) {
            // Characters are ragdolled, made kinematic and positioned directly, while other items
            // are parented to grabPosition.
            if (toControl is Character) {
                Character asCharacter = toControl as Character;
                asCharacter.ragdoll.Play(1, true);
                asCharacter.ragdoll.SetVelocity(Vector3.zero);
                toControl.GetRigidbody().isKinematic = true;
                toControl.GetRigidbody().velocity = Vector3.zero;
                if(initialLerp_timer < 1f) {
                    initialLerp_timer += Time.deltaTime * initialLerp_speed;
                    // The lerp starts from the current position each frame, so the character
                    // closes in faster than linearly. Once the timer reaches 1, it is snapped to
                    // grabPosition.
                    toControl.SetPosition(Vector3.Lerp(toControl.GetPosition(), grabPosition.position, initialLerp_timer));
                } else {
                    toControl.SetPosition(grabPosition.position);
                }
            } else {
                toControl.transform.parent = grabPosition;
                toControl.transform.localPosition = Vector3.zero;
            }
        }

        #endregion

        #region BreakFree

        [SerializeField]
        [Foldout("Grabber Properties", false)]
        Transform grabPosition;
        
        public void SendBreakFreeControl(Character breaker) {
            // Only the breaker's owning client sends the break, after switching this item to the
            // grabber's broken object.
            if (!breaker.phoView.IsMine)
                return;

            brokenObject = grabberBrokenObject;
            canBreak = true;
            Debug.Log("BREWAKING");
            SendBreakItem(breaker);
        }
        #endregion

        #region Network
        /// <summary>
        /// The write order must match ReadStream: target point, controlled view ID (or -1 for
        /// none), then grab state.
        /// </summary>
        protected override void WriteStream(PhotonStream stream) {
            base.WriteStream(stream);
            stream.SendNext(targetGrabPoint);
            if (p_itemUnderControl)
                stream.SendNext(p_itemUnderControl.phoView.ViewID);
            else
                stream.SendNext(-1);
            stream.SendNext(p_grabState);
        }

        protected override void ReadStream(PhotonStream stream) {
            base.ReadStream(stream);
            targetGrabPoint = (Vector3)stream.ReceiveNext();
            int itemUnderControlView = (int)stream.ReceiveNext();
            Item p_itemUnderControl_test = null;
            if (itemUnderControlView != -1) {
                PhotonView foundView = PhotonView.Find(itemUnderControlView);
                // An unknown view ID yields null, which releases any item currently controlled.
                if (foundView != null)
                    p_itemUnderControl_test = foundView.GetComponent<Item>();
            }
            // The item is applied before the state so that a replayed Hold computes its offset
            // from the new item.
            if (p_itemUnderControl_test != p_itemUnderControl)
                SetItemUnderControl(p_itemUnderControl_test);
            GrabState test_grabState = (GrabState)stream.ReceiveNext();
            // Only changes to Grabbing, Holding or Returning are replayed; a change to None calls
            // nothing.
            if(test_grabState != p_grabState) {
                if (test_grabState == GrabState.Grabbing) {
                    Grab();
                } else if (test_grabState == GrabState.Holding) {
                    Hold();
                } else if(test_grabState == GrabState.Returning) {
                    Return();
                }
            }
        }
        #endregion

        [PunRPC]
        public override void BreakItem(int[] ids) {
            // The broken object is set before the base break runs on every client, so the
            // grabber's broken version is what appears.
            brokenObject = grabberBrokenObject;
            canBreak = true;
            base.BreakItem(ids);
        }
    }
}
