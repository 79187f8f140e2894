/*
 * Base class for objects that characters use with their hands. It runs a two-state machine (None
 * and Interacting) each frame and gives subclasses enter, update, exit and condition hooks. It
 * tracks which character is interacting and keeps that link on the character in step. While in
 * None, it stops being detectable for a short time after each use. It adds itself to its
 * PhotonView's observed components and streams the interacting character's view id, so remote
 * copies replay the interaction through Interact.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    [HelpURL("https://docs.example/interactable")]
    [RequireComponent(typeof(PhotonView))]
    public abstract class Interactable : WELVERENObject
    {
        public enum InteractState { None, Interacting }

        [Foldout("Interactable")]
        public bool preventCharacterDetectionDuringUse = true;

        [Foldout("Hand Targets")]
        [SerializeField] public HandTarget leftHandTarget;
        [Foldout("Hand Targets")]
        [SerializeField] public HandTarget rightHandTarget;

        [Foldout("Detection Cooldown")]
        [SerializeField]
        private float detectable_cooldown_time = 0.5f;

        [Foldout("Debug")]
        [SerializeField]
        protected InteractState state = InteractState.None;

        [Foldout("Debug")]
        [SerializeField]
        public Character interacting = null;
        public Character Interacting { get => interacting; }

        Character lastInteracted;
        public Character LastInteracted { get => lastInteracted; }

        float detectable_cooldown_timer = 0f;
        /// <summary>
        /// The last character view id read from the stream, where -1 means nobody. Subclasses read
        /// it to tell a remote copy that has no interactor.
        /// </summary>
        protected int characterId = -1;
        protected override void Awake()
        {
            base.Awake();

            AddObservableComponents();

            // Only when neither target was assigned does the code fall back to the first
            // HandTarget among the children, used as the left hand.
            if (leftHandTarget == null && rightHandTarget == null)
            {
                leftHandTarget = GetComponentInChildren<HandTarget>();
                if (leftHandTarget == null)
                {
                    Debug.LogError("Interactable " + gameObject.name + " is missing it's left hand ik target!", gameObject);
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            SetDetectedControls(GameControlSprite.Control.Interact);
        }

        protected virtual void Update()
        {
            // The cooldown only advances while idle. An interaction that lasts longer than the
            // cooldown still leaves the object undetectable until it is back in None and the time
            // has passed.
            if (state == InteractState.None)
            {
                if (detectable_cooldown_timer < detectable_cooldown_time)
                {
                    detectable_cooldown_timer += Time.deltaTime;
                }
            }

            // The state machine runs before the owner and non-owner hooks, so those hooks see the
            // state after any exit this frame.
            StateControllerUpdate();

            if (phoView.IsMine)
            {
                UpdateOwner();
            }
            else
            {
                UpdateNonOwner();
            }
        }

        protected void FixedUpdate()
        {
            StateControllerFixedUpdate();
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // Example: after an Interact resets the timer, with the default 0.5 s the object
            // returns false for about half a second of idle time, whatever the base class says.
            if (detectable_cooldown_timer < detectable_cooldown_time)
            {
                return false;
            }
            return base.IsDetectableByCharacter(detector) && state == InteractState.None;
        }

        public override void Interact(Character character)
        {
            base.Interact(character);

            // Interacting with the current character again does nothing. This keeps repeated
            // stream reads with the same id from restarting the interaction.
            if(interacting == character)
            {
                return;
            }

            // A local character interacting with an object another client owns requests the
            // object's view first.
            if (character.phoView.IsMine && !phoView.IsMine)
            {
                RequestPhotonView();
            }

            detectable_cooldown_timer = 0f;
            SetCharacterInteracting(character);
            SetState(InteractState.Interacting);
        }

        public override void SetRoomAsParent()
        {
        }

        protected virtual void SetCharacterInteracting(Character c)
        {
            // The old character is unlinked and remembered as lastInteracted before the new one is
            // stored and linked. Passing null just unlinks.
            interacting?.RemoveInteractable(this);
            lastInteracted = interacting;
            interacting = c;
            interacting?.AddInteractable(this);
        }

        protected virtual void CompleteInteraction()
        {
            // The state is changed before the character is cleared, so ExitInteractingState still
            // sees Interacting. Subclass overrides that need the character must use it before
            // calling this.
            SetState(InteractState.None);
            SetCharacterInteracting(null);
        }

        public Character GetInteractingCharacter()
        {
            return interacting;
        }

        protected virtual void EnterNoneState()
        {
        }

        protected virtual void EnterInteractingState()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected virtual void UpdateInteracting()
        {
        }

        protected virtual void FixedUpdateInteracting()
        {
        }

        protected virtual void ExitInteractingState()
        {
        }

        protected virtual bool ExitInteractingStateCondition()
        {
            // Default exit: any assigned hand target whose hand has reached the Stretched state.
            return ( leftHandTarget != null && Interacting.iKController.GetLeftHandState() == IKController.HandState.Stretched ||
                     rightHandTarget != null && Interacting.iKController.GetRightHandState() == IKController.HandState.Stretched );
        }

        protected virtual void SetState(InteractState state)
        {
            // Setting the current state again is a no-op, so the enter and exit hooks run only on
            // real changes.
            if (state == this.state)
            {
                return;
            }
            // Order: exit the old state, enter the new one, then store it. Inside the enter hooks,
            // the state field still holds the old value.
            ExitCurrentState();

            if (state == InteractState.Interacting)
            {
                EnterInteractingState();
            }
            else if (state == InteractState.None)
            {
                EnterNoneState();
            }

            this.state = state;
        }

        private void ExitCurrentState()
        {
            if (state == InteractState.Interacting)
            {
                ExitInteractingState();
            }
        }

        public InteractState GetInteractState()
        {
            return state;
        }

        private void StateControllerUpdate()
        {
            if (state == InteractState.Interacting)
            {
                if (ExitInteractingStateCondition())
                {
                    CompleteInteraction();
                    return;
                }
                else
                {
                    UpdateInteracting();
                }
            }
        }

        private void StateControllerFixedUpdate()
        {
            if (state == InteractState.Interacting)
            {
                FixedUpdateInteracting();
            }
        }

        private void AddObservableComponents()
        {
            // Stepping i back after RemoveAt keeps the element that slid into slot i from being
            // skipped. Example: two nulls in a row at index 0 are both removed.
            for(int i = 0; i < phoView.ObservedComponents.Count; i++)
            {
                if(phoView.ObservedComponents[i] == null)
                {
                    phoView.ObservedComponents.RemoveAt(i);
                    i--;
                }
            }

            if(!phoView.ObservedComponents.Contains(this))
            {
                phoView.ObservedComponents.Add(this);
            }
            // Photon sends this view's data only when it changes, without guaranteed delivery.
            phoView.Synchronization = ViewSynchronization.UnreliableOnChange;
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            if(interacting != null)
            {
                // Subclasses append their own values after this id, so they must read in the same
                // order.
                stream.SendNext(interacting.phoView.ViewID);
            }
            else
            {
                stream.SendNext(-1);
            }
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            characterId = (int)stream.ReceiveNext();
            if(characterId != -1)
            {
                // A non-negative id is resolved to its character and replayed through Interact.
                // The early return in Interact makes repeats harmless.
                Character c = PhotonView.Find(characterId).GetComponent<Character>();
                Interact(c);
            }
        }

        protected virtual void UpdateOwner()
        {

        }

        protected virtual void UpdateNonOwner()
        {

        }
    }
}
