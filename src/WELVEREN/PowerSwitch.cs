/*
 * Toggles a wall switch that powers an optional Fan and BathroomFan and awards party points. Start
 * turns the serialized Euler angles into quaternions and targets the opposite of the initial
 * state, and SetState repeats that choice whenever an interaction begins. Once the left hand is
 * stretched, the first frame of a turn plays the press sound, scores (rate limited), sets
 * TurningOn or TurningOff and pushes the power flag to the fans. Later frames rotate switchPos
 * toward the end rotation until timer reaches 1. Settling on On or Off matches targetState and
 * ends the interaction.
 */
using UnityEngine;


namespace WELVEREN
{
    public class PowerSwitch : Interactable
    {
        /// <summary>
        /// TurningOn and TurningOff are the animated phases that UpdateInteracting enters before
        /// settling.
        /// </summary>
        public enum SwitchState
        {
            On,
            Off,
            TurningOn,
            TurningOff
        }

        public Fan fan;
        public BathroomFan bathFan;
        public bool isOn;
        public string buttonClick;
        public SwitchState switchState;
        public string bathFanLoop;
        public string switchPressOn = "Button_On";
        public string switchPressOff = "Button_Off";
        
        public float timer;
        public float interactSpeed = 2f;
        public Transform switchPos;
        /// <summary>
        /// Minimum seconds between two point awards from PowerOn or PowerOff.
        /// </summary>
        private float scoreCooldown = 0.05f;

        private string onString = "Turn On";
        private string offString = "Turn Off";
        public string onSwitch = "Turned On";
        public string offSwitch = "Turned off";
        private int switchPoints = 1;
        private float canScoreNextTime;
        
        // Cached local quaternions.
        [SerializeField] private Vector3 onLocalEulerRotation;
        [SerializeField] private Vector3 offLocalEulerRotation;
        [SerializeField] private Vector3 onLocalPosition;
        [SerializeField] private Vector3 offLocalPosition;

        private Quaternion onLocalRotation;
        private Quaternion offLocalRotation;

        public SwitchState targetState = SwitchState.On;
        
        protected override void Start()
        {
            // Built once, so the turn animation reuses quaternions rather than converting Euler
            // angles every frame.
            onLocalRotation = Quaternion.Euler(onLocalEulerRotation);
            offLocalRotation = Quaternion.Euler(offLocalEulerRotation);
            
            SetDetectedControls(new GameControlSprite.Control[1]);
            if (switchState == SwitchState.On)
            {
                SetDetectedMessages(offString);
                // The first interaction moves the switch away from its starting state.
                targetState = SwitchState.Off;
            }
            else
            {
                SetDetectedMessages(onString);
                targetState = SwitchState.On;
            }
            
            base.Start();
            switchPos.Rotate(0, 0, 0);
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            return base.IsDetectableByCharacter(detector);
        }

        public void PowerOn()
        {
            // Example: an award at Time.time 10.00 blocks any further award until 10.05.
            if (Time.time < canScoreNextTime) 
            {
                return; // unless it has, do nothing
            }
            GameMode.ScorePointPartyPoints(Interacting, switchPoints, onSwitch);
            canScoreNextTime = Time.time + scoreCooldown;
        }
        
        public void PowerOff()
        {
            if (Time.time < canScoreNextTime) 
            {
                return; // unless it has, do nothing
            }
            GameMode.ScorePointPartyPoints(Interacting, switchPoints, offSwitch);
            canScoreNextTime = Time.time + scoreCooldown;
        }

        protected override void SetState(InteractState state)
        {
            // A repeated state returns before base.SetState, so the target is not recomputed.
            if (state == this.state)
            {
                return;
            }

            if (state == InteractState.Interacting)
            {
                
                // Only On gives the target Off. Every other state, including either turning state,
                // gives the target On.
                targetState = switchState;

                if (switchState == SwitchState.On)
                {
                    targetState = SwitchState.Off;
                }
                else
                {
                    targetState = SwitchState.On;
                }
            }

            base.SetState(state);
        }

        protected override void CompleteInteraction()
        {
            base.CompleteInteraction();
        }

        protected override bool ExitInteractingStateCondition()
        {
            // Did we get to the target state?
            return switchState == targetState;
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            // The timer only starts counting after the hand has finished reaching.
            if (Interacting.iKController.GetLeftHandState() != IKController.HandState.Stretched)
            {
                return;
            }

            // If its fully extended, we can begin to update the switch.
            if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
            {
                // With interactSpeed 2, the turn completes after half a second.
                timer += Time.deltaTime * interactSpeed;

                if (targetState == SwitchState.Off) //It's on and we want it off
                {

                    // Change messages to make the object look like its turning off.
                    SetUIInfo(onString);
                    
                    // The sound, score and fan update run once per turn. SetButtonState also
                    // resets timer to 0 for the animation.
                    if (switchState != SwitchState.TurningOff)
                    {
                        PlaySound(switchPressOff);
                        PowerOff();
                        SetButtonState(SwitchState.TurningOff);
                        SetPowerSwitch(false);
                    }
                }
                else if (targetState == SwitchState.On) //It's off and we want it on
                {
                    
                    // Change messages to make the object look like its turning on.
                    SetUIInfo(offString);
                   
                    // Make sure this only gets called once 
                    if (switchState != SwitchState.TurningOn)
                    {
                        // The ceiling fan loop starts as soon as the switch begins turning on.
                        if (fan != null)
                        {
                            fan.PlaySound("Ceiling_Fan_Loop");
                            
                        }

                        if (bathFan != null)
                        {
                            bathFan.PlaySound(bathFanLoop);
                        }
                        PlaySound(switchPressOn);
                        PowerOn();

                        SetButtonState(SwitchState.TurningOn);
                        SetPowerSwitch(true);
                    }
                } 
                
                // The switch starts lerping in both directions.
                if (switchState == SwitchState.TurningOff)
                {
                    // The lerp runs from the current rotation with a growing factor, so the motion
                    // eases out and lands exactly on the end rotation when timer reaches 1.
                    switchPos.localRotation = Quaternion.Lerp(switchPos.localRotation, 
                        offLocalRotation,
                        timer);
                    if (timer >= 1f)
                    {
                        // Reaching Off equals targetState, which lets
                        // ExitInteractingStateCondition end the interaction.
                        SetButtonState(SwitchState.Off);
                    }
                }
                else if (switchState == SwitchState.TurningOn)
                {
                    switchPos.localRotation = Quaternion.Lerp(switchPos.localRotation, 
                        onLocalRotation,
                        timer);
                    if (timer >= 1f)
                    {
                        SetButtonState(SwitchState.On);
                    }
                }
            }
        }
        
        /// <summary>
        /// Set power switch on or off based on switch on or off bool.
        /// Call when switch fully on or off.
        /// </summary>
        public void SetPowerSwitch(bool powerOn)
        {
            // UpdateInteracting calls this when a turn begins, so the fans receive the new flag
            // before the switch finishes moving.
            isOn = powerOn;
            
            if (fan != null)
            {
                fan.powerSwitch = isOn;
            }
            if (bathFan != null)
            {
                bathFan.powerSwitch = isOn;
            }
        }
        
        private void SetButtonState(SwitchState state)
        {
            switchState = state;
            // Resetting timer on both the turning and settled states lets each turn animate from
            // 0.
            timer = 0; // Needed to make things look like its animating inside the update method
        }
    }
}
