/*
 * Drives an oven knob between Off and On through a Turning phase, rotating its rigidbody and
 * syncing the state over Photon. Starting an interaction sets targetState to the opposite state.
 * Once the left hand is stretched, UpdateInteracting enters Turning, and Update lerps the
 * rigidbody rotation, converted to world space by ToWorld, until SetDialState settles on the
 * target. The dial cannot be detected while turning, or by Baby characters while the linked
 * OvenLock is locked. The owner streams dialState, and other clients copy it whenever they are not
 * interacting themselves.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class OvenDial : Interactable
    {
        /// <summary>
        /// Turning serves both directions, and targetState decides which way the knob moves.
        /// </summary>
        public enum DialState
        {
            Off,
            Turning,
            On,
        }

        // Can be set in the editor.
        [SerializeField, Foldout("Dial Properties", false)]
        private DialState dialState = DialState.Off;

        /// <summary>
        /// The state the interaction or the network is heading for. It must be set before entering
        /// Turning, because SetDialState and Update read it.
        /// </summary>
        [SerializeField, Foldout("Dial Debug", false)]
        private DialState targetState = DialState.Off;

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
        /// Must be assigned, because IsDetectableByCharacter reads it for every detector.
        /// </summary>
        [SerializeField] private OvenLock myLock;
        
        private string dialOnSoundEvent = "Oven_Dial_On";
        private string dialOffSoundEvent = "Oven_Dial_Off";

        public string activeSound = "";
        public string stopActiveSound = "";

        // Cached local quaternions.
        private Quaternion startRot;
        private Quaternion targetRot;
        public Color orange;
        public Color startEmissiveColor;
        
        /// <summary>
        /// Turn progress from 0 to 1. With turnSpeed 4, a turn takes a quarter of a second.
        /// </summary>
        private float timer;
        private float colorTimer;


        protected override void Awake()
        {
            base.Awake();

            if (toRotate == null)
            {
                toRotate = transform;
            }

            orange = new Color(1f, 164f / 255f, 0f);

            targetEmissiveColor = burner.material.GetColor(emission);
            curColor = targetEmissiveColor;
            startEmissiveColor = targetEmissiveColor;

            // The knob's local rotation at Awake is the on pose.
            startRot = toRotate.localRotation;
            // The off pose is a fixed local rotation (-90, 0, -90) and does not depend on startRot.
            // It is converted to world space before it is applied to the rigidbody rotation.
            targetRot = Quaternion.Euler(-90, 0, -90);
        }

        /// <summary>
        /// Rigidbody.rotation is a world rotation, so the local pose is pre-multiplied by the
        /// parent's world rotation. Without a parent, local and world are the same.
        /// </summary>
        private Quaternion ToWorld(Quaternion local)
        {
            Transform parent = toRotate.parent;
            return parent != null ? parent.rotation * local : local;
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            if (dialState == DialState.Turning)
            {
                return false;
            }

            if (myLock.ovenLocked && detector.characterType == CharacterType.Baby)
            {
                return false;
            }
            
            return base.IsDetectableByCharacter(detector);
        }

        public override void Detected(Character c)
        {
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
                // Any state other than Off makes the target Off.
                targetState = dialState == DialState.Off ? DialState.On : DialState.Off;
            }
        }

        private void SetDialState(DialState dialState)
        {
            // A repeated state is ignored, so timers and sounds are not restarted.
            if (this.dialState == dialState)
            {
                return;
            }

            // toActivate are activated when turning on and deactivated when turning off.
            for (int i = 0; i < toActivate.Length; i++)
            {
                // Turning and Off both deactivate these objects, and only On activates them.
                toActivate[i].SetActive(dialState == DialState.On);
            }

            timer = 0f;
            colorTimer = 0f;
            this.dialState = dialState;

            // Get world rotation and emissive color.
            if (dialState == DialState.Turning)
            {
                // The click sound depends on targetState, so callers must set the target before
                // entering Turning.
                PlaySound(targetState == DialState.Off ? dialOffSoundEvent : dialOnSoundEvent);
            }
            else if (dialState == DialState.On)// On
            {
                // The final pose is applied through the rigidbody in world space, not through
                // toRotate's transform.
                GetRigidbody().rotation = ToWorld(startRot);
                PlaySound(activeSound);
                
                targetEmissiveColor = orange * 2f;

                curColor = targetEmissiveColor;
                burner.material.SetColor(emission, curColor);
            }
            else if (dialState == DialState.Off)
            {
                GetRigidbody().rotation = ToWorld(targetRot);
                PlaySound(stopActiveSound);
                
                targetEmissiveColor = startEmissiveColor;

                curColor = targetEmissiveColor;
                burner.material.SetColor(emission, curColor);
            }
            
            // Afterwards, the emission fade in Update heads for the colour of the target state.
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
            
            // Nothing happens until the character's left hand has reached the knob.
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
        }

        protected override void Update()
        {
            base.Update();
            // Only when the dial is turning.
            if (dialState == DialState.Turning)
            {
                // Off interpolates from the on pose to the off pose, and On interpolates the other
                // way. Each frame adds Time.deltaTime * turnSpeed, for example 0.0167 * 4 ≈ 0.067
                // at 60 fps, so about 15 frames.
                if (targetState == DialState.Off)
                {
                    timer += Time.deltaTime * turnSpeed;
                    GetRigidbody().rotation = ToWorld(Quaternion.Lerp(startRot, targetRot, timer));
                }
                else if (targetState == DialState.On)
                {
                    timer += Time.deltaTime * turnSpeed;
                    GetRigidbody().rotation = ToWorld(Quaternion.Lerp(targetRot, startRot, timer));
                }

                // Ends Turning, and SetDialState then snaps the exact end pose and plays the
                // active or stop sound.
                if (timer >= 1f)
                {
                    SetDialState(targetState);
                }
            }

            // Runs in every state. colorTimer grows 4 per second as the lerp factor, so the colour
            // reaches its target exactly after a quarter second.
            if (curColor != targetEmissiveColor)
            {
                colorTimer += Time.deltaTime * 4f;
                curColor = Color.Lerp(curColor, targetEmissiveColor, colorTimer);
                burner.material.SetColor(emission, curColor);
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            // The interaction ends only when the knob has arrived at the target state.
            return dialState == targetState;
        }

        public override void SetKinematic(bool state)
        {
            // The argument is ignored, and the rigidbody is set kinematic.
            GetRigidbody().isKinematic = true;
        }

        public void ForceOff()
        {
            // When On, this starts a turn to Off. During a turn, the new target reverses the lerp
            // direction while the timer keeps its value. When already Off, only the target
            // changes.
            targetState = DialState.Off;
            if (dialState == DialState.On)
            {
                SetDialState(DialState.Turning);
            }
        }

        /// <summary>
        /// Last dialState received from the owner, which UpdateNonOwner applies locally.
        /// </summary>
        [SerializeField] private DialState networkDialState;
        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            // The dialState value must be written after base data, in the same order ReadStream
            // receives it.
            stream.SendNext(dialState);
        }
        
        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            networkDialState = (DialState)stream.ReceiveNext();
        }

        /// <summary>
        /// Non-owners take the received state only while not interacting themselves. A received
        /// Turning gets a target opposite to the local state, for example local Off means target
        /// On, so the turn animates and plays sound locally. Any other value is applied directly
        /// and snaps the pose.
        /// </summary>
        protected override void UpdateNonOwner()
        {
            base.UpdateNonOwner();
            // Set our local dial to what they are.
            if (networkDialState != dialState)
            {
                if (state == InteractState.None)
                {
                    Debug.Log("SEtting dial state via network.");
                    if (networkDialState == DialState.Turning)
                    {
                        targetState = dialState == DialState.Off ? DialState.On : DialState.Off;
                    }
                    else
                    {
                        targetState = networkDialState;
                    }
                    SetDialState(networkDialState);
                }
            }
        }
    }
}
