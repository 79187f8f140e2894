/*
 * Plays one note per press of a piano key. UpdateInteracting advances timer at 5 per second and
 * plays noteString once the character's IK target is this key and its left hand is stretched. The
 * playing flag stops the note from retriggering, and ExitInteractingState clears it and the timer.
 */
using AK.Wwise;
using UnityEngine;

namespace WELVEREN
{
    public class PianoKey : Interactable
    {
        private float timer;
        [SerializeField]public string noteString;

        private bool playing;

        public bool Playing => playing;

        public NoteButton LastPlayed { get; private set; }
        public Transform piano;

        public bool heldKey = false;

        private string lastSound;

        protected override void Awake()
        {
            base.Awake();
            SetDetectedMessages("Play");
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();
            // At 5 per second, timer reaches 1 after 0.2 seconds, which is the minimum length of a
            // press.
            timer += Time.deltaTime * 5;
            if (GetInteractingCharacter().iKController.GetCurrentInteractableTarget() == this && leftHandTarget != null)
            {
                if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
                {
                    PlayTrumpetSound(noteString);
                }
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            if (interacting.controls.interactHeld)
            {
                // A key marked heldKey stays in interaction as long as interact is held, beyond
                // the 0.2 seconds.
                if (heldKey)
                {
                    return false;
                }
            }
            
            return timer >= 1;

        }
        protected override void ExitInteractingState()
        {
            base.ExitInteractingState();
            timer = 0;
            StopSound();
        }

        private void PlayTrumpetSound(string toPlay)
        {
            // Plays only on the first stretched frame, because playing stays true until StopSound
            // runs at exit.
            if (!playing)
            {
                PlaySound(noteString);
            }
            
            playing = true;
        }

        private void StopSound()
        {
            playing = false;
        }
    }
}
