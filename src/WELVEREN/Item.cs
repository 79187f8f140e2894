/*
 * Runs a networked carriable item as a state machine over ItemState. Each frame Update counts down
 * the detection cooldown, runs ItemUpdate and the current state's update, then switches the
 * transform sync on or off; FixedUpdate runs the physics hook for the current state. Every state
 * change goes through EnterItemState, which runs the old state's exit hook before the new state's
 * enter hook. Pick up, move, drop, throw, break, splat and disable arrive as PunRPCs on every
 * client, while the holder's or owner's client makes the decision. The owner streams the state,
 * and also the pose whenever no character holds the item, for remote copies to follow.
 */
using System;
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    /// <summary>
    /// Carriable object driven by a state machine over ItemState: picked up into a character's hand
    /// and inventory, used, moved, dropped or thrown, broken into shards and splatted where it lands.
    /// The holder's client owns it and streams its state and pose.
    /// </summary>
    public class Item : WELVERENObject
    {
        /// <summary>
        /// Drop records Dropped and ThrowItem records Thrown; CheckCharacterHit only deals damage
        /// when the value is Thrown, so a dropped item never hurts anyone it lands on.
        /// </summary>
        public enum DropType { Dropped, Thrown }

        public static int ITEMLAYER = Layers.Item;
        public static int CHARACTER_LAYER = Layers.Character;
        public static int THROWN_ITEM_LAYER = Layers.ThrownItem;
        public static string ITEM_TAG = "Object";
        /// <summary>
        /// Acceleration in m/s² toward a suck zone, added in ItemFixedUpdate on top of a force that
        /// cancels gravity.
        /// </summary>
        public static float suckSpeed = 20f;
        /// <summary>
        /// Seconds after SetOnDetectableCooldown during which IsDetectableByCharacter returns
        /// false; Update counts it down.
        /// </summary>
        const float DETECTABLE_COOLDOWN = 0.5f;
        /// <summary>
        /// Per-second lerp factor in FollowNetworkPosition: at 60 fps the step is 10 × 0.0167 ≈
        /// 0.17, so each frame closes about a sixth of the remaining gap to the streamed pose.
        /// </summary>
        const float NETWORK_LERP_SPEED = 10f;
        const string THROW_TRIGGER = "Throw";

        /// <summary>
        /// Raised in PickUp on every client, after the inventory and the UI are set and before the
        /// item seats itself in the Held state.
        /// </summary>
        public event Action<Item> onPickUp;

        /// <summary>
        /// Its local position is subtracted when the item is seated, so this point lands on the
        /// hand's hold position; when null, the item's own origin is used.
        /// </summary>
        [Foldout("Item Properties", false)] public Transform holdPos;
        [Foldout("Item Properties", false)] public Transform leftHandTarget;
        [Foldout("Item Properties", false)] public Transform rightHandTarget;
        /// <summary>
        /// Switched off on pickup and when disabled and switched back on in LetGo; null entries are
        /// skipped.
        /// </summary>
        [Foldout("Item Properties", false)] public Collider[] detectionColliders;
        /// <summary>
        /// Sent negated to the hit character's ChangeHealth RPC, so 10 means 10 health taken.
        /// </summary>
        [Foldout("Item Properties", false)] public float throwDamage = 10f;
        [Foldout("Item Properties", false)] public Color myColor = Color.white;
        [Foldout("Item Properties", false)] public int spawnId;
        /// <summary>
        /// When nothing is assigned, Awake takes the FixedJoint on the same object;
        /// RemoveFixedJoint destroys it and nulls the field, so removal happens at most once.
        /// </summary>
        [Foldout("Item Properties", false), SerializeField] protected FixedJoint holdJoint;
        /// <summary>
        /// When false, ShrinkAndSpin ends at once and the item is neither shrunk nor removed by it.
        /// </summary>
        [Foldout("Item Properties", false), SerializeField] protected bool canBeDestroyed = true;
        [Foldout("Item UI", false)] public Sprite uiSprite;
        [Foldout("Item UI", false)] public Sprite mobileUseItemOverride;
        [Foldout("Item UI", false), SerializeField] protected ItemUI itemUniqueUIPrefab;
        /// <summary>
        /// Read by OnCollisionEnter, SendBreakItem and BreakItem; BreakItem clears it before doing
        /// anything else, so a repeated break RPC does nothing.
        /// </summary>
        [Foldout("Item Breaking", false), SerializeField] protected bool canBreak;
        /// <summary>
        /// Relative collision speed in m/s that must be exceeded while InAir for the item to break:
        /// with 10, a hit at 12 breaks it and a hit at 8 does not.
        /// </summary>
        [Foldout("Item Breaking", false)] public float breakForce = 10f;
        /// <summary>
        /// Each shard gets a fresh view id from the owner in SendBreakItem and is switched on only
        /// by BreakItem.
        /// </summary>
        [Foldout("Item Breaking", false)] public Shard[] shards;
        /// <summary>
        /// Reparented to HierarchyManager.BrokenObjects before being shown, so destroying the item
        /// does not take it along.
        /// </summary>
        [Foldout("Item Breaking", false), SerializeField] protected GameObject brokenObject;
        [Foldout("Item Breaking", false), SerializeField] protected ParticleSystem breakEffect;
        [Foldout("Item Breaking", false), SerializeField] protected string breakSound = "";
        /// <summary>
        /// Played only when the relative collision speed is above 1.5 m/s.
        /// </summary>
        [Foldout("Item Sounds", false), SerializeField] protected string collideSound = "";
        [Foldout("Item Sounds", false), SerializeField] protected string normalHitSound = "";
        /// <summary>
        /// Used instead of normalHitSound when the thrown item hits a collider whose type is Head.
        /// </summary>
        [Foldout("Item Sounds", false), SerializeField] protected string headShotSound = "Headshot";
        /// <summary>
        /// Assigned only inside EnterItemState; the other code reads it.
        /// </summary>
        [Foldout("Item Debug", false), SerializeField] ItemState itemState = ItemState.Detectable;
        /// <summary>
        /// The character that is holding or moving the item; null while it lies loose or flies.
        /// </summary>
        [Foldout("Item Debug", false)] public Character myCharacter;
        /// <summary>
        /// SetCharacter never clears it, so it still names the last holder after a drop or throw;
        /// throws are credited to it, SendBreakItem may replace it, and Disable also releases the
        /// item from it.
        /// </summary>
        [Foldout("Item Debug", false)] public Character lastCharacter;

        /// <summary>
        /// Set by SetController; ClearController resets it only when the caller is the current
        /// controller, so an old controller cannot clear a newer one.
        /// </summary>
        public WELVERENItemController ControllingMe;
        public bool AllowCharacterMovement { get; set; } = true;
        public bool AllowCharacterMouseLook { get; set; } = true;
        public bool AllowInventorySwitching { get; set; } = true;
        public bool AllowReticle { get; set; } = true;
        /// <summary>
        /// Only SetSuckZone writes it; ItemFixedUpdate clears it when the zone turns inactive or
        /// the item arrives.
        /// </summary>
        public SuckZone suckZone { get; private set; }

        /// <summary>
        /// Animator trigger set on a character a thrown item hits; empty for none.
        /// </summary>
        protected string onHit = "";
        protected string[] ControlMessages;
        /// <summary>
        /// Created only on the picking character's own client; PickUp destroys any earlier one
        /// before making a new one.
        /// </summary>
        protected ItemUI activeItemUI;
        /// <summary>
        /// The owner's state from the last stream read; ItemUpdate follows it only between hand
        /// states.
        /// </summary>
        protected ItemState networkedState;
        protected DropType dropState;
        /// <summary>
        /// Set by SetBeingPickedUp and cleared both when the pickup completes and in LetGo.
        /// </summary>
        protected Character pickingUp;
        /// <summary>
        /// The character whose action press came before the item reached Held;
        /// StateControllerUpdate turns Held into BeingUsed while it is set, and ExitBeingUsedState
        /// and LetGo clear it.
        /// </summary>
        protected Character queuedActionImmediately;
        /// <summary>
        /// When true, an owned item resting in Detectable keeps its updates running instead of
        /// switching itself off.
        /// </summary>
        protected bool enabledDuringDetectable;
        /// <summary>
        /// Filled by SetThrowPower just before ThrowEvent multiplies the direction by it.
        /// </summary>
        protected float throwPower;
        protected Vector3 targetDropPos;
        /// <summary>
        /// Per-second lerp factor for UpdateScaling.
        /// </summary>
        protected float ScaleSpeed = 2f;

        GameControlSprite.Control[] itemControls;
        /// <summary>
        /// Paired by index with movingMessages: the Drop control shows "Drop" while an item is
        /// being moved.
        /// </summary>
        GameControlSprite.Control[] movingControls = { GameControlSprite.Control.Drop };
        string[] movingMessages = { "Drop" };
        float detectableCooldown;
        float scaleModifier = 1f;
        bool scaling;
        Vector3 startScale = Vector3.one;
        /// <summary>
        /// The layer the colliders return to after a throw; read from the first collider in Awake.
        /// </summary>
        int restLayer;
        /// <summary>
        /// Reset by each ThrowItem and set by the first character hit, so one throw damages at most
        /// one character once.
        /// </summary>
        bool hitCharacterThisThrow;
        /// <summary>
        /// Whether the last stream read carried a pose; UseNetworkPosition requires it.
        /// </summary>
        bool hasNetworkPosition;
        /// <summary>
        /// The last value passed to SetTransformSyncState, so that call happens only when the value
        /// changes.
        /// </summary>
        bool syncingTransform;
        Vector3 networkPosition;
        Quaternion networkRotation;

        public Character Character { get { return myCharacter; } }
        public ItemState CurrentItemState { get { return itemState; } }
        public bool CanBeDestroyed { get { return canBeDestroyed; } set { canBeDestroyed = value; } }
        public Sprite InventoryIcon { get { return uiSprite; } }
        /// <summary>
        /// True only for a stowed item: a holder exists, the holder's inventory has it, and it is
        /// not the current item; false when nobody holds it.
        /// </summary>
        public bool InInventory { get { return myCharacter && myCharacter.inventory.HasItem(this) && myCharacter.inventory.curItem != this; } }
        /// <summary>
        /// Setting a different value starts the easing in LateUpdate toward startScale × value;
        /// setting the same value does nothing.
        /// </summary>
        public float ScaleModifier
        {
            get { return scaleModifier; }
            set
            {
                if (value != scaleModifier)
                {
                    scaleModifier = value;
                    scaling = true;
                }
            }
        }

        /// <summary>
        /// Awake on the base runs first, then the joint, the start scale and the rest layer are
        /// cached before the message setup runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (holdJoint == null)
            {
                holdJoint = GetComponent<FixedJoint>();
            }
            startScale = transform.localScale;
            // Falls back to Layers.Item when the collider list is empty or its first entry is
            // null.
            restLayer = colliders.colliders.Length > 0 && colliders.colliders[0] ? colliders.colliders[0].gameObject.layer : Layers.Item;
            InitializeDetectedMessages();
            InitializeControlMessages();
        }

        /// <summary>
        /// The order matters: the state update may change the holder or the stream data, and the
        /// sync check afterwards sees the result within the same frame.
        /// </summary>
        void Update()
        {
            if (detectableCooldown > 0f)
            {
                detectableCooldown -= Time.deltaTime;
            }
            ItemUpdate();
            StateControllerUpdate();
            // The toggle compares against the cached flag, so SetTransformSyncState runs once per
            // change and not once per frame.
            bool sync = UseNetworkPosition();
            if (sync != syncingTransform)
            {
                syncingTransform = sync;
                SetTransformSyncState(sync);
            }
        }

        /// <summary>
        /// Held, Undetectable, BeingThrown and DISABLED have no physics step here; ItemFixedUpdate
        /// still runs for every state.
        /// </summary>
        void FixedUpdate()
        {
            ItemFixedUpdate();
            switch (itemState)
            {
                case ItemState.Detectable: FixedUpdateDetectableState(); break;
                case ItemState.BeingUsed: FixedUpdateBeingUsedState(); break;
                case ItemState.BeingMoved: FixedUpdateBeingMoved(); break;
                case ItemState.BeingDropped: FixedUpdateBeingDropped(); break;
                case ItemState.InAir: FixedUpdateInAir(); break;
            }
        }

        protected virtual void LateUpdate()
        {
            if (scaling)
            {
                UpdateScaling();
            }
        }

        /// <summary>
        /// Runs every frame in every state, before the state's own update. Remote copies follow the
        /// owner's hand states from the stream.
        /// </summary>
        protected virtual void ItemUpdate()
        {
            // A remote copy that has a holder mirrors the stream only between two hand states,
            // e.g. streamed BeingUsed while local Held enters BeingUsed; going into or out of the
            // hand comes from the RPCs instead, so a streamed Detectable is ignored here.
            if (phoView && !phoView.IsMine && myCharacter && networkedState != itemState && IsHandState(networkedState) && IsHandState(itemState))
            {
                EnterItemState(networkedState);
            }
        }

        /// <summary>
        /// Runs every physics step; a loose item inside a suck zone is pulled in and, on reaching
        /// it, is sucked up by the owner.
        /// </summary>
        protected virtual void ItemFixedUpdate()
        {
            // Only a loose item with a rigidbody is pulled; a held item keeps its zone but ignores
            // it.
            if (suckZone == null || myCharacter != null || !GetRigidbody())
            {
                return;
            }
            // A zone that was switched off is forgotten, so the item falls normally again.
            if (!suckZone.gameObject.activeInHierarchy)
            {
                SetSuckZone(null);
                return;
            }
            // Adding −gravity cancels the fall, so the item heads straight for the zone at
            // suckSpeed: with gravity (0, −9.81, 0) the first term adds (0, 9.81, 0).
            rb.AddForce(-Physics.gravity + (suckZone.transform.position - rb.position).normalized * suckSpeed, ForceMode.Acceleration);
            // Only the owner decides the arrival; the zone is cleared before OnSuckedItem so it
            // cannot fire twice, and Disable(true) then removes the item on every client.
            if (phoView.IsMine && Vector3.Distance(rb.position, suckZone.transform.position) < suckZone.SuckRadius)
            {
                SuckZone zone = suckZone;
                SetSuckZone(null);
                zone.OnSuckedItem(this);
                phoView.RPC("Disable", RpcTarget.All, true);
            }
        }

        /// <summary>
        /// The states in which the item sits in or leaves a character's hand; Detectable,
        /// Undetectable, BeingMoved, InAir and DISABLED are not among them.
        /// </summary>
        static bool IsHandState(ItemState s)
        {
            return s == ItemState.Held || s == ItemState.BeingUsed || s == ItemState.BeingDropped || s == ItemState.BeingThrown;
        }

        #region State Machine
        public ItemState GetItemState()
        {
            return itemState;
        }

        /// <summary>
        /// The old state's exit hook runs first, then the state changes, so enter hooks already see
        /// the new state. Entering the current state does nothing.
        /// </summary>
        protected void EnterItemState(ItemState s)
        {
            if (s == itemState)
            {
                return;
            }
            ExitCurrentState();
            itemState = s;
            // Re-enables the component so the new state's updates run even when a resting item had
            // switched itself off.
            enabled = true;
            switch (s)
            {
                case ItemState.Detectable: EnterDetectableState(); break;
                case ItemState.Undetectable: EnterUndetectableState(); break;
                case ItemState.Held: EnterHeldState(); break;
                case ItemState.BeingUsed: EnterBeingUsedState(); break;
                case ItemState.BeingMoved: EnterBeingMovedState(); break;
                case ItemState.BeingDropped: EnterBeingDroppedState(); break;
                case ItemState.InAir: EnterInAirState(); break;
                case ItemState.DISABLED: EnterDisabledState(); break;
            }
        }

        void ExitCurrentState()
        {
            switch (itemState)
            {
                case ItemState.Detectable: ExitDetectableState(); break;
                case ItemState.Held: ExitHeldState(); break;
                case ItemState.BeingUsed: ExitBeingUsedState(); break;
                case ItemState.BeingMoved: ExitBeingMovedState(); break;
                case ItemState.BeingDropped: ExitBeingDroppedState(); break;
                case ItemState.BeingThrown: ExitBeingThrownState(); break;
                case ItemState.InAir: ExitInAir(); break;
            }
        }

        void StateControllerUpdate()
        {
            switch (itemState)
            {
                case ItemState.Detectable:
                    UpdateDetectableState(phoView && phoView.IsMine);
                    break;
                case ItemState.Undetectable:
                    UpdateUndetectableState();
                    break;
                case ItemState.Held:
                    UpdateHeldState();
                    // UpdateHeldState may have dropped the item, so the state is checked again
                    // before use starts.
                    if (queuedActionImmediately && itemState == ItemState.Held)
                    {
                        EnterItemState(ItemState.BeingUsed);
                    }
                    break;
                case ItemState.BeingUsed:
                    // Once the exit condition holds, the use update is skipped for that frame.
                    if (!myCharacter)
                    {
                        Drop();
                    }
                    else if (ExitBeingUsedStateCondition())
                    {
                        // Rechecked because an override of the exit condition may already have
                        // changed the state.
                        if (itemState == ItemState.BeingUsed)
                        {
                            EnterItemState(ItemState.Held);
                        }
                    }
                    else
                    {
                        UpdateBeingUsedState();
                    }
                    break;
                case ItemState.BeingMoved:
                    // The release check comes first; when it drops the item, the move update does
                    // not run that frame.
                    if (!ReleaseIfLetGo())
                    {
                        UpdateBeingMovedState();
                    }
                    break;
                case ItemState.BeingDropped:
                    // The movement happens in FixedUpdateBeingDropped; this step only waits for
                    // the button to be let go.
                    ReleaseIfLetGo();
                    break;
                case ItemState.BeingThrown:
                    UpdateBeingThrown();
                    break;
                case ItemState.InAir:
                    // InAir ends when the body rests; the item then becomes Detectable again and
                    // can be picked up.
                    if (ExitInAirCondition())
                    {
                        EnterItemState(ItemState.Detectable);
                    }
                    else
                    {
                        UpdateInAir();
                    }
                    break;
            }
        }

        /// <summary>
        /// A moved or placed item is let go on every client once its mover's drop button is up.
        /// </summary>
        bool ReleaseIfLetGo()
        {
            // With no holder, the drop is local and not sent as an RPC; otherwise only the
            // holder's client sees the button come up and sends Drop to every client, and the
            // other copies keep returning false until that arrives.
            if (myCharacter == null)
            {
                Drop();
                return true;
            }
            if (myCharacter.phoView.IsMine && myCharacter.controls != null && !myCharacter.controls.dropHeld)
            {
                phoView.RPC("Drop", RpcTarget.All);
                return true;
            }
            return false;
        }

        public void SetStateDetectable()
        {
            EnterItemState(ItemState.Detectable);
        }

        public void SetStateUndetectable()
        {
            EnterItemState(ItemState.Undetectable);
        }

        public void SetDisabled()
        {
            EnterItemState(ItemState.DISABLED);
        }

        protected virtual void EnterDetectableState()
        {
            isDetectable = true;
        }

        protected virtual void ExitDetectableState()
        {
        }

        /// <summary>
        /// Remote copies follow the streamed pose; an owned item at rest switches itself off until
        /// something wakes it, unless enabledDuringDetectable.
        /// </summary>
        protected virtual void UpdateDetectableState(bool isMine)
        {
            if (!isMine)
            {
                if (UseNetworkPosition())
                {
                    FollowNetworkPosition();
                }
            }
            else if (!enabledDuringDetectable && suckZone == null && GetRigidbody() && rb.IsSleeping())
            {
                // Switching the component off stops Update and FixedUpdate; a collision, a stream
                // read, an interaction, a suck zone or any state change sets enabled to true
                // again.
                enabled = false;
            }
        }

        protected virtual void FixedUpdateDetectableState()
        {
        }

        protected virtual void EnterUndetectableState()
        {
            isDetectable = false;
        }

        protected virtual void UpdateUndetectableState()
        {
        }

        /// <summary>
        /// RemoveFixedJoint calls SetKinematic(false) when a joint existed, so SetKinematic(true)
        /// must come after it; then the item and its colliders are parented to the hand and the
        /// ragdoll hand.
        /// </summary>
        protected virtual void EnterHeldState()
        {
            RemoveFixedJoint();
            SetKinematic(true);
            ChildToHand();
            ChildCollidersToRagdollHand();
        }

        protected virtual void ExitHeldState()
        {
        }

        /// <summary>
        /// A holder that no longer exists lets go of the item.
        /// </summary>
        protected virtual void UpdateHeldState()
        {
            if (!myCharacter)
            {
                Drop();
            }
        }

        protected virtual void EnterBeingUsedState()
        {
        }

        protected virtual void ExitBeingUsedState()
        {
            // Clears rightHandTarget and any queued press, so a press queued before use does not
            // restart use on the next Held frame.
            rightHandTarget = null;
            queuedActionImmediately = null;
        }

        protected virtual void UpdateBeingUsedState()
        {
        }

        protected virtual void FixedUpdateBeingUsedState()
        {
        }

        /// <summary>
        /// Use ends on the holder's client when the action button is released.
        /// </summary>
        protected virtual bool ExitBeingUsedStateCondition()
        {
            // Only the holder's client can see the button; remote copies stay in BeingUsed until
            // the stream, through ItemUpdate, moves them back to Held.
            return myCharacter == null || (myCharacter.phoView.IsMine && myCharacter.controls != null && !myCharacter.controls.actionHeld);
        }

        protected virtual void EnterBeingMovedState()
        {
            FreeForCarrying();
        }

        protected virtual void ExitBeingMovedState()
        {
            // Gravity was switched off in FreeForCarrying; it is switched back on whatever the
            // next state is.
            if (GetRigidbody())
            {
                rb.useGravity = true;
            }
        }

        protected virtual void UpdateBeingMovedState()
        {
        }

        protected virtual void FixedUpdateBeingMoved()
        {
            FloatToDropTarget();
        }

        protected virtual void EnterBeingDroppedState()
        {
            // The colliders sat under the ragdoll hand while held and are brought back under the
            // item before it is freed.
            colliders.ChangeParent(transform);
            FreeForCarrying();
        }

        protected virtual void ExitBeingDroppedState()
        {
            if (GetRigidbody())
            {
                rb.useGravity = true;
            }
        }

        protected virtual void FixedUpdateBeingDropped()
        {
            FloatToDropTarget();
        }

        /// <summary>
        /// Parents to the room, shows meshes and colliders and makes the body dynamic with gravity
        /// off, so only the velocity set in FloatToDropTarget moves it.
        /// </summary>
        void FreeForCarrying()
        {
            RemoveFixedJoint();
            SetRoomAsParent();
            colliders.Activate();
            meshControl.ActivateMeshes();
            SetKinematic(false);
            if (GetRigidbody())
            {
                rb.useGravity = false;
            }
        }

        /// <summary>
        /// The owner pulls the item toward a point in front of the carrier's camera.
        /// </summary>
        void FloatToDropTarget()
        {
            // Only the owner steers; remote copies receive the pose through the stream, because no
            // holder is... only when no holder; while carried they stay where their physics puts
            // them.
            if (myCharacter == null || !phoView.IsMine || !GetRigidbody())
            {
                return;
            }
            // Target = camera position + forward × 0.75 × the detect distance of the current
            // camera mode; e.g. a first-person distance of 2 places it 1.5 m ahead.
            targetDropPos = myCharacter.cameras.GetCurrentPosition() + myCharacter.cameras.GetForwardVector() * .75f * (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson ? myCharacter.detection.tpsDetectDistance : myCharacter.detection.fpsDetectDistance);
            // The speed is ten times the offset, capped at 10 m/s: 0.5 m away gives 5 m/s, and 2 m
            // away gives 20, clamped to 10.
            rb.velocity = Vector3.ClampMagnitude((targetDropPos - rb.position) * 10f, 10f);
        }

        protected virtual void UpdateBeingThrown()
        {
        }

        protected virtual void ExitBeingThrownState()
        {
        }

        protected virtual void EnterInAirState()
        {
        }

        /// <summary>
        /// Remote copies ease toward the owner's streamed pose while it flies.
        /// </summary>
        protected virtual void UpdateInAir()
        {
            if (UseNetworkPosition())
            {
                FollowNetworkPosition();
            }
        }

        protected virtual void FixedUpdateInAir()
        {
        }

        protected virtual bool ExitInAirCondition()
        {
            // Without a rigidbody the flight ends at once; otherwise it ends when the body sleeps
            // or moves slower than 0.1 m/s (0.01 squared).
            return !GetRigidbody() || rb.IsSleeping() || rb.velocity.sqrMagnitude < 0.01f;
        }

        protected virtual void ExitInAir()
        {
            // Undoes the ThrownItem layer that ThrowItem applied.
            SetLayers(restLayer);
        }

        /// <summary>
        /// Detection and colliders go off and the body becomes kinematic, so a disabled item
        /// neither collides nor can be picked up.
        /// </summary>
        protected virtual void EnterDisabledState()
        {
            isDetectable = false;
            colliders.Deactivate();
            SetDetectionCollidersActive(false);
            SetKinematic(true);
        }
        #endregion

        #region Holder
        public Character GetCharacter()
        {
            return myCharacter;
        }

        public Character GetLastCharacter()
        {
            return lastCharacter;
        }

        /// <summary>
        /// Setting null keeps lastCharacter, which is how thrown hits and breaks still know who
        /// threw.
        /// </summary>
        protected virtual void SetCharacter(Character c)
        {
            myCharacter = c;
            if (c != null)
            {
                lastCharacter = c;
            }
        }

        public void SetBeingPickedUp(Character c)
        {
            pickingUp = c;
        }

        public void SetController(WELVERENItemController controller)
        {
            ControllingMe = controller;
        }

        public void ClearController(WELVERENItemController controller)
        {
            if (ControllingMe == controller)
            {
                ControllingMe = null;
            }
        }

        /// <summary>
        /// Besides the base check, only a Detectable item whose cooldown has run out can be found.
        /// </summary>
        public override bool IsDetectableByCharacter(Character detector)
        {
            return base.IsDetectableByCharacter(detector) && itemState == ItemState.Detectable && detectableCooldown <= 0f;
        }

        /// <summary>
        /// Keeps the item from being detected for a moment, e.g. right after an interaction.
        /// </summary>
        public void SetOnDetectableCooldown()
        {
            detectableCooldown = DETECTABLE_COOLDOWN;
        }

        /// <summary>
        /// Interact reaches for the item (the hand's IK then calls PickUp); a held interact, from
        /// the drop button, moves it instead.
        /// </summary>
        public override void InteractButtonDown(Character c, bool held = false)
        {
            // The held form comes from the drop button and starts moving the item on every client
            // instead of picking it up.
            if (held)
            {
                phoView.RPC("MoveRPC", RpcTarget.All, c.phoView.ViewID);
                return;
            }
            base.InteractButtonDown(c, held);
        }

        /// <summary>
        /// Wakes the item and hands it to the inventory's pickup; PickUp itself arrives later as an
        /// RPC.
        /// </summary>
        public override void Interact(Character interactor)
        {
            base.Interact(interactor);
            enabled = true;
            interactor.inventory.SetPickingUp(this);
        }

        public virtual void InteractSecondary(Character c)
        {
            Interact(c);
        }

        [PunRPC]
        void MoveRPC(int characterViewId)
        {
            // Runs on every client; the item's holder and the inventory's moveable slot are set
            // everywhere, but only the mover's client calls RequestPhotonView.
            Character c = PhotonView.Find(characterViewId).GetComponent<Character>();
            SetCharacter(c);
            if (c.phoView.IsMine)
            {
                RequestPhotonView();
            }
            c.inventory.SetMoveable(this);
            EnterItemState(ItemState.BeingMoved);
        }

        /// <summary>
        /// Runs on every client once the hand reaches the item; a holder it is taken from loses it.
        /// </summary>
        [PunRPC]
        public virtual void PickUp(int characterId)
        {
            Character c = PhotonView.Find(characterId).GetComponent<Character>();
            // When the item is taken from another holder, that holder's inventory and moveable
            // slot let go of it first.
            if (myCharacter != null && myCharacter != c)
            {
                ReleaseFromHolder(myCharacter);
            }
            pickingUp = null;
            SetCharacter(c);
            if (c.phoView.IsMine)
            {
                RequestPhotonView();
            }
            // Detection colliders stay off while the item is held, so the held item is not
            // detected again.
            SetDetectionCollidersActive(false);
            if (AddToInventoryOnPickup())
            {
                c.inventory.AddItem(this);
            }
            if (activeItemUI)
            {
                Destroy(activeItemUI.gameObject);
            }
            // Only the picking player's own client, with a HUD, builds the item's own UI.
            if (itemUniqueUIPrefab && c.phoView.IsMine && c.PlayerHUD)
            {
                activeItemUI = Instantiate(itemUniqueUIPrefab);
                activeItemUI.SetItem(this);
                c.PlayerHUD.ChildItemUI(activeItemUI);
            }
            onPickUp?.Invoke(this);
            // Entering Held while already Held would return early, so the enter hook is run
            // directly to seat the item in the new holder's hand.
            if (itemState == ItemState.Held)
            {
                EnterHeldState();
            }
            else
            {
                EnterItemState(ItemState.Held);
            }
        }

        public virtual bool AddToInventoryOnPickup()
        {
            return true;
        }

        /// <summary>
        /// The state changes to InAir while the holder is still set, so the exit hooks can still
        /// reach it; LetGo then clears the holder and frees the body.
        /// </summary>
        [PunRPC]
        public virtual void Drop()
        {
            ReleaseFromHolder(myCharacter);
            if (itemState != ItemState.DISABLED)
            {
                EnterItemState(ItemState.InAir);
            }
            dropState = DropType.Dropped;
            LetGo();
        }

        /// <summary>
        /// Removes the item from the inventory and from the moveable slot only where it is present;
        /// a null character does nothing.
        /// </summary>
        void ReleaseFromHolder(Character c)
        {
            if (c == null)
            {
                return;
            }
            if (c.inventory.HasItem(this))
            {
                c.inventory.RemoveItem(this);
            }
            if (c.inventory.GetMoveable() == this)
            {
                c.inventory.SetMoveable(null);
            }
        }

        /// <summary>
        /// Colliders and meshes come back only for an item that is not DISABLED; the layer returns
        /// to restLayer and the item is parented to the room.
        /// </summary>
        void LetGo()
        {
            SetDetectionCollidersActive(true);
            colliders.ChangeParent(transform);
            SetCharacter(null);
            pickingUp = null;
            queuedActionImmediately = null;
            if (itemState != ItemState.DISABLED)
            {
                colliders.Activate();
                meshControl.ActivateMeshes();
            }
            SetLayers(restLayer);
            SetRoomAsParent();
            SetKinematic(false);
        }

        public DropType GetDropType()
        {
            return dropState;
        }

        /// <summary>
        /// The hold point's offset is subtracted: with holdPos at (0, 0.1, 0), the item sits at (0,
        /// −0.1, 0) under the hand, so the hold point meets the hand.
        /// </summary>
        public virtual void ChildToHand()
        {
            if (!myCharacter)
            {
                return;
            }
            transform.parent = myCharacter.bodyParts.rightHandHoldPos;
            transform.localRotation = Quaternion.identity;
            transform.localPosition = Vector3.zero - (holdPos != null ? holdPos.localPosition : Vector3.zero);
        }

        /// <summary>
        /// Mirrors ChildToHand for the collider holder on the ragdoll's hand, using the same
        /// offset.
        /// </summary>
        public virtual void ChildCollidersToRagdollHand()
        {
            if (!myCharacter || colliders.colliderHolder == null)
            {
                return;
            }
            colliders.colliderHolder.parent = myCharacter.bodyParts.ragdollRightHandHoldPos;
            colliders.colliderHolder.localRotation = Quaternion.identity;
            colliders.colliderHolder.localPosition = Vector3.zero - (holdPos != null ? holdPos.localPosition : Vector3.zero);
        }

        /// <summary>
        /// Called when the inventory switches to this item; meshes and colliders come back and the
        /// item is seated in the hand before OnSelect runs.
        /// </summary>
        public virtual void ItemSelect()
        {
            meshControl.ActivateMeshes();
            colliders.Activate();
            ChildToHand();
            ChildCollidersToRagdollHand();
            OnSelect();
        }

        public virtual void ItemDeselect()
        {
            meshControl.DeactivateMeshes();
            colliders.Deactivate();
            OnDeselect();
        }

        public virtual void OnSelect()
        {
        }

        public virtual void OnDeselect()
        {
        }

        /// <summary>
        /// The inventory's hand grew back after a switch; the item is seated in the hand again.
        /// </summary>
        public virtual void OnItemScaleComplete()
        {
            ChildToHand();
        }

        public virtual Transform Center()
        {
            return transform;
        }

        public virtual Vector3 GetPosition()
        {
            return transform.position;
        }

        /// <summary>
        /// The rigidbody's position is set as well, so the physics step does not put the item back
        /// where it was.
        /// </summary>
        public virtual void SetPosition(Vector3 position)
        {
            transform.position = position;
            if (GetRigidbody())
            {
                rb.position = position;
            }
        }

        public virtual void PreStretchLateUpdate()
        {
        }

        public void RemoveFixedJoint()
        {
            if (holdJoint)
            {
                Destroy(holdJoint);
                holdJoint = null;
                SetKinematic(false);
            }
        }
        #endregion

        #region Input
        /// <summary>
        /// Starts use when held; pressed before the item is in hand, the use waits and starts as
        /// soon as it is.
        /// </summary>
        public virtual void ActionDown()
        {
            // A press before the item reaches Held (e.g. during pickup) is queued; a press while
            // already in use is ignored.
            if (myCharacter == null)
            {
                return;
            }
            if (itemState == ItemState.Held)
            {
                EnterItemState(ItemState.BeingUsed);
            }
            else if (itemState != ItemState.BeingUsed)
            {
                queuedActionImmediately = myCharacter;
            }
        }

        /// <summary>
        /// The drop button takes the item out of the hand to place it; letting go drops it.
        /// </summary>
        public virtual void DropButtonDown()
        {
            // Only a held item can be taken out this way; ReleaseIfLetGo drops it once the button
            // is up.
            if (itemState == ItemState.Held)
            {
                EnterItemState(ItemState.BeingDropped);
            }
        }

        /// <summary>
        /// Starts the throw animation; its "throwItem" event calls ThrowEvent.
        /// </summary>
        public virtual void ThrowButtonDown()
        {
            if (myCharacter == null || itemState != ItemState.Held)
            {
                return;
            }
            EnterItemState(ItemState.BeingThrown);
            myCharacter.animController.SetTrigger(THROW_TRIGGER);
        }

        /// <summary>
        /// Holding the throw button after the press does nothing more for a plain item.
        /// </summary>
        public virtual void ThrowButtonHeld()
        {
        }

        /// <summary>
        /// The holder's client throws toward what the camera aims at, on every client.
        /// </summary>
        public void ThrowEvent()
        {
            // Only the holder's own client runs the throw, and only while BeingThrown; the other
            // clients return and wait for the ThrowItem RPC.
            if (itemState != ItemState.BeingThrown || myCharacter == null || !myCharacter.phoView.IsMine)
            {
                return;
            }
            SetThrowPower();
            // The direction points from the item to the point the detection ray hits; e.g. with a
            // throw power of 15, the RPC sends a velocity of magnitude 15.
            Vector3 direction = (myCharacter.detection.GetRaycastPos() - transform.position).normalized;
            phoView.RPC("ThrowItem", RpcTarget.All, direction * throwPower);
        }

        /// <summary>
        /// Subclasses may override this to change the power taken from the thrower's detection.
        /// </summary>
        protected virtual void SetThrowPower()
        {
            throwPower = myCharacter.detection.throwPower;
        }

        [PunRPC]
        protected virtual void ThrowItem(Vector3 force)
        {
            // LetGo resets the layer to restLayer, so the ThrownItem layer is applied after it;
            // the velocity is set directly rather than added as a force.
            ReleaseFromHolder(myCharacter);
            if (itemState != ItemState.DISABLED)
            {
                EnterItemState(ItemState.InAir);
            }
            LetGo();
            dropState = DropType.Thrown;
            hitCharacterThisThrow = false;
            SetLayers(Layers.ThrownItem);
            if (GetRigidbody())
            {
                rb.velocity = force;
            }
        }
        #endregion

        #region Controls UI
        /// <summary>
        /// The three messages pair by index with the three controls: Use with ObjectAction, Throw
        /// with Throw and Move with Drop.
        /// </summary>
        protected virtual void InitializeControlMessages()
        {
            SetItemControlMessages("Use", "Throw", "Move");
            SetItemControls(GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);
        }

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages("Pick Up", "Move");
            SetDetectedControls(GameControlSprite.Control.Interact, GameControlSprite.Control.Drop);
        }

        public void SetItemControlMessages(params string[] messages)
        {
            ControlMessages = messages;
        }

        public void SetItemControls(params GameControlSprite.Control[] controls)
        {
            itemControls = controls;
        }

        public string[] GetItemControlMessages()
        {
            return ControlMessages;
        }

        public GameControlSprite.Control[] GetItemControls()
        {
            return itemControls;
        }

        public GameControlSprite.Control[] GetMovingControls()
        {
            return movingControls;
        }

        public string[] GetMovingMessages()
        {
            return movingMessages;
        }

        public virtual string GetUIText()
        {
            return GetWELVERENName();
        }
        #endregion

        #region Collisions and Breaking
        /// <summary>
        /// Any collision wakes the item; contact handling runs only while it flies, and breaking is
        /// decided only on the owner's client.
        /// </summary>
        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
            enabled = true;
            PlayCollisionSound(col);
            if (itemState == ItemState.InAir)
            {
                ContactPoint contact = col.GetContact(0);
                CollisionAction(col.collider, contact.point, contact.normal, col);
            }
            if (canBreak && phoView && phoView.IsMine && CanBreak(col))
            {
                SendBreakItem(lastCharacter);
            }
        }

        /// <summary>
        /// Soft touches under 1.5 m/s make no sound.
        /// </summary>
        protected void PlayCollisionSound(Collision c)
        {
            if (c.relativeVelocity.magnitude > 1.5f)
            {
                PlaySound(collideSound);
            }
        }

        /// <summary>
        /// Subclasses may override either overload; the base Collision overload passes on to the
        /// three-argument one.
        /// </summary>
        public virtual void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal, Collision collision = null)
        {
            CollisionAction(col, hitPoint, normal);
        }

        /// <summary>
        /// What a flying item does to what it hits; the base hurts a character it was thrown at.
        /// </summary>
        public virtual void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            CheckCharacterHit(col.GetComponent<CharacterCollider>());
        }

        /// <summary>
        /// Trigger hits reuse CollisionAction, with a normal pointing from the item to the hit
        /// point.
        /// </summary>
        public void OnHitTriggerEntered(CharacterCollider c, Vector3 hitPoint)
        {
            OnHitTriggerEntered(c.myCollider, hitPoint);
        }

        public void OnHitTriggerEntered(Collider other, Vector3 hitPoint)
        {
            CollisionAction(other, hitPoint, (hitPoint - transform.position).normalized);
        }

        /// <summary>
        /// A thrown item hurts the first other character it hits once, more on the head; the
        /// thrower's client sends the damage.
        /// </summary>
        protected void CheckCharacterHit(CharacterCollider cc)
        {
            // Only a thrown item with a known thrower, and only on its first hit this throw, can
            // damage someone; hitting the thrower does nothing.
            if (cc == null || dropState != DropType.Thrown || hitCharacterThisThrow || lastCharacter == null)
            {
                return;
            }
            Character hit = cc.GetCharacter();
            if (hit == null || hit == lastCharacter)
            {
                return;
            }
            hitCharacterThisThrow = true;
            // The sound and the animator trigger play on every client that sees the hit, but the
            // damage is sent only from the thrower's client, so it is applied once.
            PlaySound(cc.colliderType == CharacterColliderType.Head ? headShotSound : normalHitSound);
            if (!string.IsNullOrEmpty(onHit))
            {
                hit.animController.SetTrigger(onHit);
            }
            if (lastCharacter.phoView.IsMine)
            {
                hit.phoView.RPC("ChangeHealth", RpcTarget.All, -throwDamage, lastCharacter.phoView.ViewID);
            }
        }

        /// <summary>
        /// Breaking needs flight and a relative speed above breakForce.
        /// </summary>
        protected virtual bool CanBreak(Collision col)
        {
            return itemState == ItemState.InAir && col.relativeVelocity.magnitude > breakForce;
        }

        /// <summary>
        /// The owner gives the shards new view ids and breaks the item on every client, crediting
        /// the responsible character.
        /// </summary>
        public virtual void SendBreakItem(Character responsible)
        {
            if (!canBreak || !phoView.IsMine)
            {
                return;
            }
            if (responsible != null)
            {
                lastCharacter = responsible;
            }
            // {-1} tells BreakItem that no shards are freed; otherwise the owner allocates one
            // view id per shard for its local player.
            int[] ids = new int[] { -1 };
            if (shards != null && shards.Length > 0)
            {
                ids = new int[shards.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    ids[i] = PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber);
                }
            }
            phoView.RPC("BreakItem", RpcTarget.All, ids);
        }

        /// <summary>
        /// Shows the broken model, frees the shards with the given view ids (-1 first for none)
        /// and removes the item.
        /// </summary>
        [PunRPC]
        public virtual void BreakItem(int[] ids)
        {
            // Clearing canBreak first makes any later break RPC return at once.
            if (!canBreak)
            {
                return;
            }
            canBreak = false;
            PlayBreakEffect();
            if (brokenObject)
            {
                brokenObject.transform.parent = HierarchyManager.BrokenObjects;
                brokenObject.SetActive(true);
            }
            // Shards and ids pair by index up to the shorter list; each shard is woken before its
            // ViewID is set and it is switched on, then made dynamic and Detectable.
            if (shards != null && ids.Length > 0 && ids[0] != -1)
            {
                for (int i = 0; i < shards.Length && i < ids.Length; i++)
                {
                    shards[i].ForceAwake();
                    shards[i].phoView.ViewID = ids[i];
                    shards[i].gameObject.SetActive(true);
                    shards[i].SetRoomAsParent();
                    shards[i].colliders.Activate();
                    shards[i].SetKinematic(false);
                    shards[i].SetStateDetectable();
                }
            }
            // The broken model and the effect were moved out of the item beforehand, so removing
            // the item leaves them in place.
            Disable(true);
        }

        protected virtual void PlayBreakEffect()
        {
            if (breakEffect)
            {
                // The effect is moved out of the item so it keeps playing after the item is
                // destroyed.
                breakEffect.transform.parent = HierarchyManager.BrokenObjects;
                breakEffect.Play();
            }
            PlaySound(breakSound);
        }
        #endregion

        #region Splatting
        /// <summary>
        /// The owner sticks a flying item into what it hit: a character's body part, a networked
        /// object or the world.
        /// </summary>
        protected void CheckSplatCollision(Collider c, Vector3 point, Vector3 normal)
        {
            // Only the owner splats, and only while flying; the others get the result through the
            // splat RPCs.
            if (!phoView.IsMine || itemState != ItemState.InAir)
            {
                return;
            }
            // The world pose is set first; setting transform.parent in the splat methods keeps
            // that world pose, so the local pose sent to others is taken after reparenting.
            PositionForSplatCollision(c, point);
            RotateForSplatCollision(normal);
            CharacterCollider cc = c.GetComponent<CharacterCollider>();
            PhotonView pv = c.GetComponentInParent<PhotonView>();
            if (cc)
            {
                SplatCharacter(cc, true, transform.localPosition, transform.localRotation);
            }
            else if (pv && c.CompareTag(StaticStrings.OBJECTTAG))
            {
                SplatPhotonObject(pv, true, transform.localPosition, transform.localRotation);
            }
            else
            {
                SplatWorld(true, GetRigidbody().position, GetRigidbody().rotation);
            }
        }

        protected virtual void PositionForSplatCollision(Collider c, Vector3 point)
        {
            transform.position = point;
        }

        protected virtual void RotateForSplatCollision(Vector3 normal)
        {
            // Turns the item so its up axis matches the surface normal.
            transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
        }

        /// <summary>
        /// Sticks to the body part where it is, or at the given local pose; others are told the
        /// resulting local pose.
        /// </summary>
        protected virtual void SplatCharacter(CharacterCollider cc, bool rpcOthers, Vector3 localPos, Quaternion localRot, bool usePositions = false)
        {
            // Receivers pass usePositions so they use the sender's exact local pose; the sender
            // keeps its own and sends the body part id so others find the same collider.
            transform.parent = cc.transform;
            if (usePositions)
            {
                transform.localPosition = localPos;
                transform.localRotation = localRot;
            }
            Stick();
            if (rpcOthers)
            {
                Character c = cc.GetCharacter();
                phoView.RPC("SplatCharacterRPC", RpcTarget.Others, c.phoView.ViewID, c.bodyParts.GetBodyPartId(cc), transform.localPosition, transform.localRotation);
            }
        }

        [PunRPC]
        public void SplatCharacterRPC(int characterId, int bodyPartId, Vector3 localPos, Quaternion localRot)
        {
            // Finds the character by view id and the collider by body part id, then sticks without
            // sending again.
            Character c = PhotonView.Find(characterId).GetComponent<Character>();
            SplatCharacter(c.bodyParts.GetPartCollider(bodyPartId), false, localPos, localRot, true);
        }

        protected virtual void SplatPhotonObject(PhotonView pv, bool rpcOthers, Vector3 localPos, Quaternion localRot, bool usePositions = false)
        {
            transform.parent = pv.transform;
            if (usePositions)
            {
                transform.localPosition = localPos;
                transform.localRotation = localRot;
            }
            Stick();
            if (rpcOthers)
            {
                phoView.RPC("SplatPhotonObjectRPC", RpcTarget.Others, pv.ViewID, transform.localPosition, transform.localRotation);
            }
        }

        [PunRPC]
        void SplatPhotonObjectRPC(int viewId, Vector3 localPos, Quaternion localRot)
        {
            SplatPhotonObject(PhotonView.Find(viewId), false, localPos, localRot, true);
        }

        protected virtual void SplatWorld(bool rpcOthers, Vector3 pos, Quaternion rot)
        {
            SetRoomAsParent();
            transform.position = pos;
            transform.rotation = rot;
            Stick();
            if (rpcOthers)
            {
                phoView.RPC("SplatWorldRPC", RpcTarget.Others, pos, rot);
            }
        }

        [PunRPC]
        void SplatWorldRPC(Vector3 pos, Quaternion rot)
        {
            SplatWorld(false, pos, rot);
        }

        /// <summary>
        /// Undetectable keeps IsDetectableByCharacter false, so a splatted item cannot be picked
        /// up; kinematic keeps it in place on its new parent.
        /// </summary>
        void Stick()
        {
            SetStateUndetectable();
            SetKinematic(true);
        }
        #endregion

        #region Disabling and Shrinking
        /// <summary>
        /// Takes the item out of every hand and switches it off; immediately also hides and
        /// removes it, otherwise it stays visible for a running shrink.
        /// </summary>
        [PunRPC]
        public virtual void Disable(bool disableImmediate = false)
        {
            // Releases from both the holder and the last holder, so no inventory keeps a
            // reference; without the immediate flag the object survives, which the shrink
            // coroutine relies on.
            ReleaseFromHolder(myCharacter);
            ReleaseFromHolder(lastCharacter);
            EnterItemState(ItemState.DISABLED);
            colliders.ChangeParent(transform);
            SetCharacter(null);
            if (disableImmediate)
            {
                meshControl.DeactivateMeshes();
                DestroyItem();
            }
        }

        /// <summary>
        /// Brings a disabled item back into the room, e.g. from a pool.
        /// </summary>
        public void Reenable()
        {
            // The object is switched on before the state change, so it comes back Detectable,
            // dynamic and in its room.
            SetRoomAsParent();
            gameObject.SetActive(true);
            meshControl.ActivateMeshes();
            colliders.Activate();
            SetKinematic(false);
            EnterItemState(ItemState.Detectable);
        }

        protected virtual void DestroyItem()
        {
            Destroy(gameObject);
        }

        public void SetSpawned()
        {
            SetRoomAsParent();
        }

        /// <summary>
        /// Spins toward targetPoint while the meshes shrink, then removes the item.
        /// </summary>
        public virtual IEnumerator ShrinkAndSpin(float speed, Vector3 direction, Transform targetPoint)
        {
            // The timer grows by speed per second, so speed 2 finishes in 0.5 s; the item turns
            // 49° per second about direction while moving toward targetPoint's current position.
            if (!canBeDestroyed)
            {
                yield break;
            }
            float timer = 0f;
            SetRoomAsParent();
            Vector3 startPos = transform.position;
            Transform holder = meshControl.meshHolder;
            // Scales the mesh holder when there is one, otherwise each mesh, from their starting
            // scales down to zero.
            Vector3 holderScale = holder ? holder.localScale : Vector3.one;
            Vector3[] meshScales = new Vector3[meshControl.Meshes.Count];
            for (int i = 0; i < meshScales.Length; i++)
            {
                meshScales[i] = meshControl.Meshes[i].transform.localScale;
            }
            while (timer < 1f)
            {
                timer += Time.deltaTime * speed;
                transform.Rotate(direction, Time.deltaTime * 49);
                transform.position = Vector3.Lerp(startPos, targetPoint.position, timer);
                if (holder)
                {
                    holder.localScale = Vector3.Lerp(holderScale, Vector3.zero, timer);
                }
                else
                {
                    for (int i = 0; i < meshScales.Length; i++)
                    {
                        meshControl.Meshes[i].transform.localScale = Vector3.Lerp(meshScales[i], Vector3.zero, timer);
                    }
                }
                yield return null;
            }
            // Disable runs locally here rather than as an RPC, so each client that runs the
            // coroutine removes its own copy.
            SetKinematic(true);
            Disable(true);
        }

        public void ShrinkAndDestroy(float speed, Vector3 direction, Transform targetPoint)
        {
            StartCoroutine(ShrinkAndSpin(speed, direction, targetPoint));
        }

        /// <summary>
        /// Eases the item's scale toward its start scale times ScaleModifier.
        /// </summary>
        protected virtual void UpdateScaling()
        {
            // Each frame moves ScaleSpeed × deltaTime of the way (about 0.033 at 60 fps with 2)
            // and snaps once the squared gap is below 0.0001, i.e. within 0.01.
            Vector3 target = startScale * scaleModifier;
            transform.localScale = Vector3.Lerp(transform.localScale, target, ScaleSpeed * Time.deltaTime);
            if ((transform.localScale - target).sqrMagnitude < 0.0001f)
            {
                transform.localScale = target;
                scaling = false;
            }
        }
        #endregion

        #region Misc
        public virtual void SetLayers(int layer)
        {
            colliders.SetLayers(layer);
        }

        public void SetDetectionCollidersActive(bool active)
        {
            if (detectionColliders == null)
            {
                return;
            }
            for (int i = 0; i < detectionColliders.Length; i++)
            {
                if (detectionColliders[i])
                {
                    detectionColliders[i].enabled = active;
                }
            }
        }

        /// <summary>
        /// Rebuilds the mesh and collider lists after parts were moved in or out of the item.
        /// </summary>
        public void ResetMeshCollidersOutline()
        {
            // Renderers are gathered from the whole item, but colliders only from under the
            // collider holder, when there is one.
            meshControl.SetRenderers(GetComponentsInChildren<Renderer>());
            if (colliders.colliderHolder)
            {
                colliders.ForceSet(colliders.colliderHolder.GetComponentsInChildren<Collider>(), colliders.colliderHolder);
            }
        }

        public virtual void Occlude(bool state)
        {
            if (state)
            {
                meshControl.DeactivateMeshes();
            }
            else
            {
                meshControl.ActivateMeshes();
            }
        }

        /// <summary>
        /// A zone wakes the item so ItemFixedUpdate runs; passing null only clears it.
        /// </summary>
        public virtual void SetSuckZone(SuckZone zone)
        {
            suckZone = zone;
            if (zone != null)
            {
                enabled = true;
            }
        }

        /// <summary>
        /// The room's item parent comes first, then the map's, and otherwise the scene root.
        /// </summary>
        public override void SetRoomAsParent()
        {
            if (currentRoom != null)
            {
                transform.parent = currentRoom.ItemParent;
            }
            else if (Map.instance)
            {
                transform.parent = Map.instance.ItemParent;
            }
            else
            {
                transform.parent = null;
            }
        }

        public virtual int CalculateEatPoints()
        {
            return 0;
        }

        /// <summary>
        /// Every effect counts by size whatever its sign, energy at a tenth.
        /// </summary>
        protected int PointsAdded(int health, int sickness, int energy)
        {
            // Signs are dropped and the sum is truncated: health −10, sickness 5, energy 20 give
            // 10 + 5 + 2 = 17; energy 15 gives 16.5, so 16.
            return (int)(Mathf.Abs(energy * 0.1f) + Mathf.Abs(sickness) + Mathf.Abs(health));
        }

        protected virtual void GenericChildFunction(int childId, int characterId)
        {
        }
        #endregion

        #region Network
        /// <summary>
        /// Writes the state, then whether the pose follows, then the pose.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            // The order must match ReadStream exactly; the pose is written only when the flag is
            // true, so a held item sends two fewer values.
            base.WriteStream(stream);
            stream.SendNext(itemState);
            bool sync = ShouldBeSyncingTransform();
            stream.SendNext(sync);
            if (sync)
            {
                stream.SendNext(transform.position);
                stream.SendNext(transform.rotation);
            }
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            // The flag tells whether two pose values follow; reading them when it is false would
            // take values that were never sent.
            networkedState = (ItemState)stream.ReceiveNext();
            hasNetworkPosition = (bool)stream.ReceiveNext();
            if (hasNetworkPosition)
            {
                networkPosition = (Vector3)stream.ReceiveNext();
                networkRotation = (Quaternion)stream.ReceiveNext();
            }
            // Every read wakes the component, so a copy that had switched itself off follows the
            // owner again.
            enabled = true;
        }

        protected virtual bool ShouldBeSyncingTransform()
        {
            // A held item follows its holder's hand, so its pose is not streamed.
            return myCharacter == null;
        }

        protected virtual bool UseNetworkPosition()
        {
            // Only remote copies of a loose item with a received pose follow the stream.
            return phoView && !phoView.IsMine && hasNetworkPosition && myCharacter == null;
        }

        /// <summary>
        /// Called when the item starts or stops following the streamed pose; a follower stops
        /// simulating.
        /// </summary>
        public virtual void SetTransformSyncState(bool sync)
        {
            // Following makes the body kinematic so local physics does not fight the streamed
            // pose; turning sync off does nothing here.
            if (sync)
            {
                SetKinematic(true);
            }
        }

        void FollowNetworkPosition()
        {
            // Both position and rotation ease with the same factor; see NETWORK_LERP_SPEED for the
            // step size.
            transform.position = Vector3.Lerp(transform.position, networkPosition, Time.deltaTime * NETWORK_LERP_SPEED);
            transform.rotation = Quaternion.Lerp(transform.rotation, networkRotation, Time.deltaTime * NETWORK_LERP_SPEED);
        }
        #endregion
    }
}
