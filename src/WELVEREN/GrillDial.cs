/*
 * Drives a grill knob through the cycle Off, Lighting, On, TurningOff and back to Off. When an
 * interaction starts, SetState aims targetState at the opposite of the current state.
 * UpdateInteracting waits for the character's left hand to be stretched, then starts lighting or
 * turning off. While lighting, sparks and a spark sound repeat until lightingTimer reaches
 * timetoLight. Update rotates toRotate between the cached startRot and targetRot and fades the
 * burner emission. SetDialState resets the timers, toggles toActivate and snaps the pose and
 * colour on reaching On or Off, and the interaction ends once dialState equals targetState.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// An upgrade of the OvenDial for the grill.
    /// </summary>
    public class GrillDial : Interactable
    {
        /// <summary>
        /// Lighting is the spark phase between Off and On, and TurningOff is the rotating phase
        /// between On and Off.
        /// </summary>
        public enum DialState
        {
            Off,
            Lighting,
            On,
            TurningOff,
        }

        // Can be set in the editor.
        [SerializeField, Foldout("Dial Properties", false)] public DialState dialState = DialState.Off;

        /// <summary>
        /// The state the current interaction is heading for, written by SetState and ForceOff.
        /// ExitInteractingStateCondition ends the interaction when dialState matches it.
        /// </summary>
        [SerializeField, Foldout("Dial Debug", false)] public DialState targetState = DialState.Off;
        private Color targetEmissiveColor;
        private Color curColor;

        // Cached UI texts.
        private const string on = "Turn On";
        private const string off = "Turn Off";
        private const string emission = "_EmissionColor";

        [Foldout("Dial Properties", false)] public float turnSpeed = 4f;
        [Foldout("Dial Properties", false)] public float heatSpeed = 0.333f;
        
        [Foldout("Dial Properties", false)] public MeshRenderer burner;

        [Foldout("Dial Properties", false)] public GameObject[] toActivate;

        [Foldout("Dial Properties", false)] public GameObject[] toDeactivate;

        [Foldout("Dial Properties", false)] public Transform toRotate;

        /// <summary>
        /// Seconds of Lighting, accumulated in lightingTimer, before the dial switches to On.
        /// </summary>
        public float timetoLight = 2f;

        [Foldout("Dial Properties", false)] public ParticleSystemArray sparkEffect;

        private string dialOnSoundEvent = "Oven_Dial_On";
        private string dialOffSoundEvent = "Oven_Dial_Off";

        private string sparkSoundEvent = "Spark_Up";

        public string activeSound = "";
        public string stopActiveSound = "";

        // Cached local quaternions.
        private Quaternion startRot;
        private Quaternion targetRot;
        public Color orange;
        public Color startEmissiveColor;


        /// <summary>
        /// Rotation progress from 0 to 1, advanced by Time.deltaTime * turnSpeed in Update. With
        /// turnSpeed 4 a full turn takes a quarter of a second.
        /// </summary>
        public float timer;
        /// <summary>
        /// Reset only by CompleteInteraction, not by SetDialState.
        /// </summary>
        public float lightingTimer;
        private float colorTimer;


        protected override void Awake()
        {
            base.Awake();

            if (toRotate == null)
            {
                toRotate = transform;
            }

            // The on emission is this colour times 2, and all four channels are doubled: (2, about
            // 1.29, 0, 2).
            orange = new Color(1f, 164f / 255f, 0f);

            // burner must be assigned, because its current emission becomes the off colour that is
            // restored on Off.
            targetEmissiveColor = burner.material.GetColor(emission);
            curColor = targetEmissiveColor;
            startEmissiveColor = targetEmissiveColor;

            startRot = toRotate.localRotation;
            // targetRot, startRot turned 180 degrees about local Y, is the off pose, and startRot
            // is the on pose.
            targetRot = startRot * Quaternion.Euler(0f, 180f, 0f);
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // Hides the dial while it turns off, so no new interaction can start mid-turn.
            if (dialState == DialState.TurningOff)
            {
                return false;
            }

            return base.IsDetectableByCharacter(detector);
        }

        public override void Detected(Character c)
        {
            // Only Off and On set a prompt, so Lighting and TurningOff keep whatever text was last
            // shown.
            if (dialState == DialState.Off)
            {
                SetUIInfo(on);
            }
            else if (dialState == DialState.On)
            {
                SetUIInfo(off);
            }

            base.Detected(c);
        }

        protected override void SetState(InteractState state)
        {
            base.SetState(state);

            if (state == InteractState.Interacting)
            {
                // Every state other than Off makes the target Off.
                targetState = dialState == DialState.Off ? DialState.On : DialState.Off;
            }
        }

        protected override void CompleteInteraction()
        {
            base.CompleteInteraction();
            // Lets the next Lighting phase count from zero.
            lightingTimer = 0f;
        }

        private void SetDialState(DialState dialState)
        {
            // Setting the same state again is a no-op, so timers are not reset by repeated calls.
            if (this.dialState == dialState)
            {
                return;
            }

            // toActivate are activated when turning on and deactivated when turning off.
            for (int i = 0; i < toActivate.Length; i++)
            {
                // Lighting and TurningOff both deactivate these objects, and only On activates
                // them.
                toActivate[i].SetActive(dialState == DialState.On);
            }

            // Clears rotation and fade progress so the new phase starts from 0.
            timer = 0f;
            colorTimer = 0f;
            this.dialState = dialState;

            // Get world rotation and emissive color.
            if (dialState == DialState.On)
            {
                // Reaching On snaps to the on pose and applies the glow at once. curColor equals
                // the target, so no fade follows.
                toRotate.localRotation = startRot;
                PlaySound(activeSound, false);
                targetEmissiveColor = orange * 2f;

                curColor = targetEmissiveColor;
                burner.material.SetColor(emission, curColor);
            }
            else if (dialState == DialState.Off)
            {
                toRotate.localRotation = targetRot;
                PlaySound(stopActiveSound, false);
                targetEmissiveColor = startEmissiveColor;

                curColor = targetEmissiveColor;
                burner.material.SetColor(emission, curColor);
            }
            
            // Runs for every state change. During Lighting or TurningOff it points the fade at the
            // colour of the state being approached.
            if (targetState == DialState.On)
            {
                targetEmissiveColor = orange * 2f;
            }
            else
            {
                targetEmissiveColor = startEmissiveColor;
            }
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            // The dial reacts only once the character's left hand has reached it.
            if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
            {
                if (targetState == DialState.Off)
                {
                    if (dialState == DialState.On)
                    {
                        SetDialState(DialState.TurningOff);
                    }
                }
                else if (targetState == DialState.On)
                {
                    Debug.Log("YES");
                    if (dialState == DialState.Off)
                    {
                        SetDialState(DialState.Lighting);
                    }
                }
            }

            if (dialState == DialState.Lighting)
            {
                Debug.LogError("AYYYY");
                // Lighting only progresses while someone is interacting, because this runs from
                // UpdateInteracting. Sparks and sound are triggered every frame until the
                // threshold is reached.
                lightingTimer += Time.deltaTime;
                sparkEffect.Play();
                PlaySound(sparkSoundEvent);
                if (lightingTimer >= timetoLight)
                {
                    sparkEffect.Stop();
                    SetDialState(DialState.On);
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            // Only when the dial is turning (may be redundant to check).
            if (dialState == DialState.TurningOff || (dialState == DialState.On && targetState == DialState.On))
            {
                // Runs in two cases. During TurningOff with target Off, it turns from startRot to
                // targetRot. While On with target On, it lerps back toward startRot.
                if (targetState == DialState.Off)
                {
                    timer += Time.deltaTime * turnSpeed;
                    toRotate.localRotation = Quaternion.Lerp(startRot, targetRot, timer);
                }
                else if (targetState == DialState.On)
                {
                    timer += Time.deltaTime * turnSpeed;
                    toRotate.localRotation = Quaternion.Lerp(targetRot, startRot, timer);
                }

                // Going from TurningOff, this lands the dial on Off.
                if (timer >= 1f)
                {
                    SetDialState(targetState);
                }

                if (curColor != targetEmissiveColor)
                {
                    // colorTimer rises 4 per second and is used as the lerp factor from the
                    // current colour. The fade therefore speeds up and hits the target exactly
                    // once colorTimer reaches 1, after a quarter second.
                    colorTimer += Time.deltaTime * 4f;
                    curColor = Color.Lerp(curColor, targetEmissiveColor, colorTimer);
                    burner.material.SetColor(emission, curColor);
                }
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            // The interaction stays open until the dial has actually reached the target, including
            // the whole lighting phase.
            return dialState == targetState;
        }

        public override void SetKinematic(bool state)
        {
            // The requested state is ignored, and the rigidbody is set kinematic.
            GetRigidbody().isKinematic = true;
        }

        public void ForceOff()
        {
            // From any state except TurningOff, this starts the turn-off rotation, which Update
            // finishes by calling SetDialState(Off).
            targetState = DialState.Off;
            SetDialState(DialState.TurningOff);
        }
    }
}
