/*
 * A door that slides between closedPos and openPos through a small state machine: Closed, Open,
 * Opening, Closing and Disabled. Starting an interaction sets targetState to the opposite resting
 * state. Once the character's left hand is stretched onto this door, UpdateInteracting starts the
 * matching slide and lerps the local position each frame until SetDoorState lands on the target,
 * which also ends the interaction. For a Baby, a locked door just completes the interaction
 * without moving. A door next to any disabled room is disabled at Start.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class SlidingDoor : Interactable, DoorInterface
    {
        #region Declarations
        public enum DoorState
        {
            Closed,
            Open,
            Opening,
            Closing,
            Disabled
        }

        [Foldout("Debug", false)]
        [SerializeField]
        protected DoorState doorState;
        [SerializeField]
        private Room[] connectedRooms;
        [SerializeField]
        private float speed = 2f;

        public string doorOpen = "Slide_Door_Open";
        public string doorClose = "Slide_Door_Close";

        [Foldout("SlidingDoor Properties", false)]
        public Vector3 closedPos;
        [Foldout("SlidingDoor Properties", false)]
        public Vector3 openPos;

        private bool open = false;
        public bool locked = false;
        private float timer = 0f;

        [SerializeField]
        private DoorState targetState;

        private string open_string = "Open";
        private string close_string = "Close";
        #endregion

        #region Overrides
        protected override void Start()
        {
            base.Start();

            for (int i = 0; i < connectedRooms.Length; i++)
            {
                if (connectedRooms[i]._RoomState == Room.RoomState.Disabled)
                {
                    Disable();
                }
            }
        }

        /// <summary>
        /// The door counts as open unless it is fully Closed or Disabled, so a door moving in
        /// either direction reports true.
        /// </summary>
        public bool Open()
        {
            return doorState == DoorState.Open || doorState == DoorState.Opening || doorState == DoorState.Closing;
        }

        /// <summary>
        /// A Disabled door can't be detected at all.
        /// </summary>
        public override bool IsDetectableByCharacter(Character detector)
        {
            if (doorState == DoorState.Disabled)
            {
                return false;
            }
            return base.IsDetectableByCharacter(detector);
        }

        public override void Detected(Character c)
        {
            base.Detected(c);

            // Only a fully Open door offers Close; a Closed or moving door shows Open.
            if(doorState == DoorState.Open)
            {
                SetUIInfo(close_string);
            }
            else
            {
                SetUIInfo(open_string);
            }
        }

        /// <summary>
        /// ReadStream reads the state back after the base data, in the same order.
        /// </summary>
        protected override void WriteStream(Photon.Pun.PhotonStream stream)
        {
            base.WriteStream(stream);

            stream.SendNext(doorState);
        }

        protected override void ReadStream(Photon.Pun.PhotonStream stream)
        {
            base.ReadStream(stream);

            DoorState _doorState = (DoorState)stream.ReceiveNext();

            // Only Open or Closed is applied from the stream, so other clients snap between the
            // end positions and ignore remote Opening or Closing.
            if (_doorState == DoorState.Open || _doorState == DoorState.Closed)
            {
                SetDoorState(_doorState);
            }
        }

        protected override void EnterInteractingState()
        {
            base.EnterInteractingState();

            // Any state other than Closed aims for Closed, so an Open door targets Closed and a
            // Closed door targets Open.
            targetState = doorState == DoorState.Closed ? DoorState.Open : DoorState.Closed;
        }

        /// <summary>
        /// Resets the lerp timer on every change. Opening and Closing only play their sound and
        /// leave the movement to UpdateInteracting. Open and Closed snap to their end position and
        /// set targetState to match, which meets ExitInteractingStateCondition. Disabled only
        /// records the state.
        /// </summary>
        protected virtual void SetDoorState(DoorState doorState)
        {
            this.doorState = doorState;
            timer = 0;

            if(doorState == DoorState.Opening)
            {
                PlaySound(doorOpen);
                return;
            }

            if (doorState == DoorState.Closing)
            {
                PlaySound(doorClose);
                return;
            }

            if(doorState == DoorState.Open)
            {
                targetState = DoorState.Open;
                transform.localPosition = openPos;
                return;
            }

            if(doorState == DoorState.Closed)
            {
                targetState = DoorState.Closed;
                transform.localPosition = closedPos;
                return;
            }
        }

        public void Disable()
        {
            SetDoorState(DoorState.Disabled);
        }
        #endregion

        #region Interactable
        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            // The slide starts only once the IK controller targets this door with a stretched left
            // hand, so the door moves when the hand reaches it. The Opening and Closing checks
            // stop the sound and timer from restarting every frame.
            if(GetInteractingCharacter().iKController.GetCurrentInteractableTarget() == this && leftHandTarget != null && GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
            {
                if(locked == true && Interacting.characterType == CharacterType.Baby)
                {
                    CompleteInteraction();
                    return;
                }

                if (targetState == DoorState.Closed)
                {
                    if (targetState == DoorState.Closed && doorState != DoorState.Closing)
                    {
                        SetDoorState(DoorState.Closing);
                    }
                }

                if(targetState == DoorState.Open)
                {
                    if (targetState == DoorState.Open && doorState != DoorState.Opening)
                    {
                        SetDoorState(DoorState.Opening);
                    }
                }
            }

            if (doorState == DoorState.Closing)
            {
                // With speed 2, timer grows by 2 × deltaTime and the slide ends at timer 1, so it
                // takes about half a second.
                timer += Time.deltaTime * speed;
                transform.localPosition = Vector3.Lerp(openPos, closedPos, timer);
                if (timer >= 1)
                {
                    SetDoorState(DoorState.Closed);
                    return;
                }
            }
            if(doorState == DoorState.Opening)
            {
                timer += Time.deltaTime * speed;
                transform.localPosition = Vector3.Lerp(closedPos, openPos, timer);
                if(timer >= 1)
                {
                    SetDoorState(DoorState.Open);
                }
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            return doorState == targetState;
        }
        #endregion
    }
}
