/*
 * Moves a garage door in two ways. A character's hand interaction toggles the door when the
 * interaction state is left. A thrown item that enters this trigger toggles it directly, subject
 * to a short cooldown. Both ways award party points before the toggle, so each score label is
 * picked from the door's state before it changes. The door's state is written to the network
 * stream after the base class's data, and receiving clients pass it to the door.
 */
using UnityEngine;
using FIMSpace.Jiggling;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class GarageDoorButton : Interactable
    {
        [Foldout("Garage Button")]
        public GarageDoor garageDoor;

        /// <summary>
        /// Set by SetLocked. While it is true, both toggle paths return early. Nothing in this
        /// class sets it back to false.
        /// </summary>
        [Foldout("Debug")]
        [SerializeField]
        bool isLocked;

        [Foldout("Setup")]
        [SerializeField]
        FJiggling_Simple jiggleWiggleJiggle;

        [Foldout("Point Party")]
        [SerializeField]
        string opened_garage_bonus = "Opened Garage Bonus";

        [Foldout("Point Party")]
        [SerializeField]
        string opened_garage = "Opened Garage";

        [Foldout("Point Party")]
        [SerializeField]
        string closed_garage_bonus = "Closed Garage Bonus";

        [Foldout("Point Party")]
        [SerializeField]
        string closed_garage = "Closed Garage";

        [Foldout("Point Party")]
        [SerializeField]
        int party_points_hit = 20;

        [Foldout("Point Party")]
        [SerializeField]
        int party_points_pressed = 10;

        string openSound = "Garage_Door_On";
        string closeSound = "Garage_Door_Off";

        /// <summary>
        /// Seconds since the last accepted thrown-item hit. Update counts it up only until it
        /// reaches cooldownLength.
        /// </summary>
        [SerializeField]
        float cooldownTimer;

        float cooldownLength = 0.5f;

        /// <summary>
        /// The toggle happens here, when the base class leaves the Interacting state. The sound is
        /// chosen from the door's state after ToggleDoor: Closed or Opening plays openSound, and
        /// any other state plays closeSound.
        /// </summary>
        protected override void ExitInteractingState()
        {
            base.ExitInteractingState();

            if (isLocked)
            {
                return;
            }

            garageDoor.ToggleDoor();

            if (garageDoor.DoorState == GarageDoor.State.Closed || garageDoor.DoorState == GarageDoor.State.Opening)
            {
                PlaySound(openSound);
            }
            else
            {
                PlaySound(closeSound);
            }
        }

        protected override void CompleteInteraction()
        {
            // Scoring runs before base.CompleteInteraction. The base call clears Interacting and,
            // by leaving the Interacting state, runs ExitInteractingState, which toggles the door.
            // So Interacting is still set here, and Opening() reads the state before the toggle.
            GameMode.ScorePointPartyPoints(Interacting, party_points_pressed, Opening() ? closed_garage : opened_garage);
            base.CompleteInteraction();
        }

        protected override void Update()
        {
            base.Update();
            // The timer stops counting once it reaches the cooldown, so it stays bounded and is
            // never reset except by a hit.
            if(cooldownTimer < cooldownLength)
            {
                cooldownTimer += Time.deltaTime;
            }
        }

        public void SetLocked()
        {
            isLocked = true;
        }

        /// <summary>
        /// True when the door is Closed or Opening. Both scoring sites call it before toggling, so
        /// it reflects the state before the press or hit.
        /// </summary>
        bool Opening()
        {
            return garageDoor.DoorState == GarageDoor.State.Closed || garageDoor.DoorState == GarageDoor.State.Opening;
        }

        private void OnTriggerEnter(Collider other)
        {
            // The filters run in order: character colliders, then cooldown, then layer, then lock.
            // Only a thrown item outside the cooldown, on an unlocked button, gets through.
            if(other.gameObject.GetComponent<CharacterCollider>())
            {
                return;
            }

            // Example: a hit at t=0 resets the timer, so a second item arriving 0.3 s later has
            // cooldownTimer ≈ 0.3 < 0.5 and is ignored.
            if(cooldownTimer < cooldownLength)
            {
                return;
            }

            if(other.gameObject.layer != Item.THROWN_ITEM_LAYER)
            {
                return;
            }

            if (isLocked)
            {
                return;
            }

            Debug.Log("Item entered garage door");

            cooldownTimer = 0f;
            RequestPhotonView();
            jiggleWiggleJiggle.StartJiggle();
            // The item is looked up on the collider's parents. If none is found, the jiggle and
            // the toggle still happen and only the score is skipped. Points go to the item's
            // lastCharacter, not to any interacting character.
            Item item = other.GetComponentInParent<Item>();
            if(item != null)
            {
                GameMode.ScorePointPartyPoints(item.lastCharacter, party_points_hit, Opening() ? closed_garage_bonus : opened_garage_bonus);
            }


            garageDoor.ToggleDoor();
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            // The write order must match ReadStream: base data first, then the door state.
            stream.SendNext(garageDoor.DoorState);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            // The state is read after the base data, in the same order it was sent, and handed to
            // the door rather than set here.
            GarageDoor.State garageDoorState = (GarageDoor.State)stream.ReceiveNext();
            garageDoor.NetworkStateRecieved(garageDoorState);
        }
    }
}
