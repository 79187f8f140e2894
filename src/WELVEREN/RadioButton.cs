/*
 * A radio dial that can be interacted with. Starting an interaction sets the opposite of the
 * current dial state as the target. Once the interacting character's left hand is stretched, the
 * dial enters Turning, plays the matching sound, and rotates between the two reference transforms
 * over 1/turnSpeed seconds. It then settles on the target, which ends the interaction. In
 * DaddysNightmare the sound names get a suffix, and whenever the linked radio item is disabled its
 * sounds are stopped every frame.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class RadioButton : Interactable
    {
        string playClassicMusic = "Radio_Play";
        string stopClassicMusic = "Radio_Stop";

        const string on = "Turn On";
        const string off = "Turn Off";

        public enum DialState { Off, Turning, On}
        /// <summary>
        /// Starts as Off, the enum's default value.
        /// </summary>
        DialState dialState;
        DialState targetState;

        float turnSpeed = 4;

        Coroutine rotating;

        public Transform startRot; 
        public Transform targetRot;

		public Item radio;

		private float timer = 0f;

		protected override void Start()
		{
			base.Start();

			if (GameMode.instance && GameMode.instance is DaddysNightmare)
			{
				playClassicMusic += "_Spooky";
				stopClassicMusic += "_Spooky";
			}
		}

		public override void Detected(Character c) 
        {
            if(dialState == DialState.Off)
            {
                SetUIInfo(on,0);
            }
            else if(dialState == DialState.On)
            {
                SetUIInfo(off,0);
            }
            
            base.Detected(c); 
        }


        protected override void Update()
        {
            base.Update();
            if (radio.GetItemState() == ItemState.DISABLED)
            {
                StopObjectsSounds();
            }
        }


        void SetDialState(DialState dialState)
        {
            // A repeated call with the same state returns early, so the timer is not reset and the
            // sound is not replayed.
            if (this.dialState == dialState)
            {
                return;
            }

            timer = 0;
            this.dialState = dialState;

            if (dialState == DialState.Turning)
            {
                // Turning toward On plays the play sound, and turning toward Off plays the stop
                // sound.
                PlaySound(targetState == DialState.On ? playClassicMusic : stopClassicMusic);
            }
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            if(rotating != null)
            {
                return false;
            }
            return base.IsDetectableByCharacter(detector);
        }

        protected override void SetState(InteractState state)
        {
            base.SetState(state);
            if (state == InteractState.Interacting)
            {
                // The target is fixed once per interaction, when the state becomes Interacting.
                targetState = dialState == DialState.Off? DialState.On: DialState.Off;
            }
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
            {

                if (targetState == DialState.Off)
                {
                    if (dialState == DialState.On)
                    {
                        SetDialState(DialState.Turning);
                    }
                }
                else if (targetState == DialState.On)
                {
                    if (dialState == DialState.Off)
                    {
                        SetDialState(DialState.Turning);
                    }
                }
            }

            if (dialState == DialState.Turning)
            {
				// With turnSpeed 4, the timer reaches 1 after 0.25 s. Quaternion.Lerp clamps t, so
				// any overshoot holds the end rotation.
				timer += Time.deltaTime * turnSpeed;

                if (targetState == DialState.On)
                {
                    transform.rotation = Quaternion.Lerp(startRot.rotation, targetRot.rotation, timer);
                }
                else if (targetState == DialState.Off)
                {
					// Turning off runs the same interpolation in reverse, from targetRot back to
					// startRot.
					transform.rotation = Quaternion.Lerp(targetRot.rotation, startRot.rotation, timer);
				}

                if (timer >= 1)
                {
                    // Settling resets the timer, and because the target is never Turning, no sound
                    // plays; dialState now equals targetState, so the exit condition holds.
                    SetDialState(targetState);
                }
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            return dialState == targetState;
        }
    }
}
