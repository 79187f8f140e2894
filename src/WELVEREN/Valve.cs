/*
 * Toggles a valve between On and Off. Each interaction starts a Turning state, and
 * UpdateInteracting lerps rotation, position or both between fixed on and off poses while the left
 * hand is stretched, finishing through SetOn or SetOff. The finish plays or stops an optional
 * particle system, changes the prompt to offer the opposite action and scores: one point per turn
 * for ordinary valves, or a one-time 250 points for a sink valve's first turn-off. Only the state
 * is streamed.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Valve : Interactable 
    {
        [Foldout("Valve Properties")]
        [SerializeField]
        private float interactSpeed = 2f;

        [Foldout("Valve Properties")]
        [SerializeField]
        private bool sinkValve;

        /// <summary>
        /// Latch for the one-time sink score; while true no sink score is given.
        /// </summary>
        [Foldout("Valve Properties")]
        [SerializeField]
        private bool turnedOff;

        [Foldout("Valve Properties")]
        [SerializeField]
        private string onString = "Turn On";
        [Foldout("Valve Properties")]
        [SerializeField]
        private string offString = "Turn Off";

        public ParticleSystem particleValveSystem;

        public enum ValveState
        {
            Off,
            On,
            TurningOff,
            TurningOn
        }

        /// <summary>
        /// Starts On, so Awake's first prompt offers Turn Off.
        /// </summary>
        [SerializeField]
        [Foldout("Debug")]
        private ValveState valveState = ValveState.On;
        public ValveState _ValveState
        {
            get { return valveState; }
        }

        /// <summary>
        /// SetValveState plays these on entering TurningOn and TurningOff.
        /// </summary>
        [Foldout("Valve Sounds")]
        [SerializeField]
        private string valveOnEvent = "";
        [Foldout("Valve Sounds")]
        [SerializeField]
        private string valveOffEvent = "";

        /// <summary>
        /// Gap in seconds between ordinary-valve scores, gated through canScoreNextTime.
        /// </summary>
        private float scoreCooldown = 0.05f;
        public string onSwitch = "Turned On";
        public string offSwitch = "Turned Off";
        public string sinkValveString = "Turned Off Water";

        private int valvePoints = 1;
        private int valveSinkPoints = 250;

        public bool zoneEnabled;

        /// <summary>
        /// Select which properties the turn animates; both may be on.
        /// </summary>
        [SerializeField]
        private bool useRotation = true, usePosition;
        public Valve otherValve;

        [SerializeField]
        private Vector3 onLocalEulerRotation, offLocalEulerRotation, onLocalPosition, offLocalPosition;

        private float canScoreNextTime = 0f;

        private Quaternion onLocalRotation, offLocalRotation;
        private float timer;

        protected override void Awake()
        {
            base.Awake();

            onLocalRotation = Quaternion.Euler(onLocalEulerRotation);
            offLocalRotation = Quaternion.Euler(offLocalEulerRotation);

            SetDetectedControls(new GameControlSprite.Control[]
            {
                new GameControlSprite.Control()
            });
            SetDetectedMessages(new string[]
            {
                valveState == ValveState.On ? offString : onString
            });
        }

        public void TurnOn()
        {
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(Interacting, valvePoints, onSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        public void TurnOff()
        {
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(Interacting, valvePoints, offSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        private void SetValveState(ValveState valveState)
        {
            // Repeats are ignored, so a turn sound plays once per change even when the same state
            // is set again, for example from the network.
            if (valveState == this.valveState)
            {
                return;
            }

            this.valveState = valveState;

            if (valveState == ValveState.TurningOn)
            {
                PlaySound(valveOnEvent, false);
            }
            else if (valveState == ValveState.TurningOff)
            {
                PlaySound(valveOffEvent, false);
            }
        }

        protected override void EnterInteractingState()
        {
            base.EnterInteractingState();
            
            // Any state but On, including a turn toward On, starts turning on; only On starts
            // turning off.
            if(valveState != ValveState.On)
            {
                SetValveState(ValveState.TurningOn);
            }
            else
            {
                SetValveState(ValveState.TurningOff);
            }

            // Each turn restarts from the full opposite pose, since the Lerp endpoints are fixed.
            timer = 0f;
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            if (Interacting.iKController.GetLeftHandState() != IKController.HandState.Stretched)
            {
                return;
            }

            // At interactSpeed 2 a full turn takes 0.5 s of stretched-hand time.
            timer += Time.deltaTime * interactSpeed;
            if (valveState == ValveState.TurningOff)
            {
                if (useRotation)
                {
                    transform.localRotation = Quaternion.Lerp(onLocalRotation, offLocalRotation, timer);
                }
                if (usePosition)
                {
                    transform.localPosition = Vector3.Lerp(onLocalPosition, offLocalPosition, timer);
                }
                if(timer >= 1f)
                {
                    SetOff();
                }

                return;
            }
            else if(valveState == ValveState.TurningOn)
            {
                if (useRotation)
                {
                    transform.localRotation = Quaternion.Lerp(offLocalRotation, onLocalRotation, timer);
                }
                if (usePosition)
                {
                    transform.localPosition = Vector3.Lerp(offLocalPosition, onLocalPosition, timer);
                }
                if(timer >= 1f)
                {
                    SetOn();
                }

                return;
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            return timer >= 1f;
        }

        protected virtual void SetOff()
        {
            // Forcing the timer to 1 lets ExitInteractingStateCondition end the interaction.
            timer = 1f;

            if(particleValveSystem != null)
            {
                particleValveSystem.Stop();
            }

            // Snaps only the rotation and leaves the position as it is.
            transform.localRotation = offLocalRotation;
            SetValveState(ValveState.Off);

            // Ordinary valves score each turn through TurnOff; a sink valve scores only in the
            // branch below, once.
            if(!sinkValve)
            {
                TurnOff();
            }

            if(sinkValve && !turnedOff)
            {
                GameMode.ScorePointPartyPoints(Interacting, valveSinkPoints, sinkValveString);
                turnedOff = true;
            }

            // The prompt now offers turning back on.
            SetDetectedControls(new GameControlSprite.Control[]
            {
                new GameControlSprite.Control()
            });
            SetDetectedMessages(new string[]
            {
                onString
            });
        }

        private void SetOn()
        {
            timer = 1f;
            transform.localRotation = onLocalRotation;

            if (particleValveSystem != null)
            {
                particleValveSystem.Play();
            }

            SetValveState(ValveState.On);

            if(!sinkValve)
            {
                TurnOn();
            }

            SetDetectedControls(new GameControlSprite.Control[]
            {
                new GameControlSprite.Control()
            });
            SetDetectedMessages(new string[]
            {
                offString
            });
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(valveState);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            ValveState state = (ValveState)stream.ReceiveNext();

            // Settled states go through SetOff/SetOn, which snap the pose and update particles and
            // prompt; turning states only set the state, which plays its sound.
            if(state == ValveState.Off)
            {
                SetOff();
                return;
            }

            if(state == ValveState.On)
            {
                SetOn();
                return;
            }

            SetValveState(state);
            return;
        }
    }
}
