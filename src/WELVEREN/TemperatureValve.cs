/*
 * Animates a four-position valve handle. Each interaction advances it one step through the cycle
 * Neutral, Hot, Off, Cold and back to Neutral, scoring one point with a message for the
 * interacting character. A turn records the handle's current rotation and sets a Turning state;
 * UpdateInteracting then lerps toRotate toward the target while the left hand is stretched. Once
 * the timer reaches 1 the handle snaps into the settled state, and only then may the interaction
 * end. The state is streamed so other clients start the same turn or snap to a settled position.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class TemperatureValve : Interactable
    {
        private string turnValve = "Bathtub_Handle_Turn";
        /// <summary>
        /// Timer rate per second; at 2 a turn takes 0.5 s of stretched-hand time.
        /// </summary>
        [SerializeField]
        private float interactTurnSpeed = 2f;

        [Foldout("Off")]
        [SerializeField]
        private Vector3 offLocalRotationEuler;
        [Foldout("Neutral")]
        [SerializeField]
        private Vector3 neutralLocalRotationEuler;
        [Foldout("Hot")]
        [SerializeField]
        private Vector3 hotLocalRotationEuler;
        [Foldout("Cold")]
        [SerializeField]
        private Vector3 coldLocalRotationEuler;

        /// <summary>
        /// Minimum gap between scores, shared by all four Turn methods through canScoreNextTime.
        /// </summary>
        private float scoreCooldown = 0.05f;

        [Foldout("Optional")]
        [SerializeField]
        private Transform toRotate;

        /// <summary>
        /// Built once in Awake from the inspector Euler angles.
        /// </summary>
        private Quaternion localRotation_neutral, localRotation_hot, localRotation_cold, localRotation_off;

        /// <summary>
        /// Each settled position has a Turning counterpart meaning the handle is animating toward
        /// it; EnterInteractingState treats both as the same position.
        /// </summary>
        public enum ValveState
        {
            Off,
            TurningOff,
            Neutral,
            TurningNeutral,
            Hot,
            TurningHot,
            Cold,
            TurningCold
        }

        [Header("Debug")]
        [SerializeField]
        private ValveState valveState = ValveState.Neutral;
        public ValveState _ValveState
        {
            get { return valveState; }
            private set
            {
                valveState = value;
            }
        }

        /// <summary>
        /// Rotation when the current turn began and the Lerp origin, so a turn started
        /// mid-animation continues from where the handle is.
        /// </summary>
        private Quaternion lastLocalRotation;
        /// <summary>
        /// Lerp factor 0..1 for the current turn; the Set methods force it to 1, which also lets
        /// the interaction exit.
        /// </summary>
        private float timer;

        public string neutralSwitch = "Turned Neutral";
        public string offSwitch = "Turned Off";
        public string HotSwitch = "Turned Hot";
        public string ColdSwitch = "Turned Cold";

        private int valvePoints = 1;

        private float canScoreNextTime = 0f;

        protected override void Awake()
        {
            base.Awake();

            localRotation_neutral = Quaternion.Euler(neutralLocalRotationEuler);
            localRotation_hot = Quaternion.Euler(hotLocalRotationEuler);
            localRotation_cold = Quaternion.Euler(coldLocalRotationEuler);
            localRotation_off = Quaternion.Euler(offLocalRotationEuler);

            // Without an explicit toRotate, the valve's own transform turns.
            if(toRotate == null)
            {
                toRotate = transform;
            }

            SetDetectedMessages(new string[]
            {
                "Turn"
            });
        }

        /// <summary>
        /// The ChangeTo methods start an animated turn from the current rotation; the Set methods
        /// below jump straight to the settled pose.
        /// </summary>
        private void ChangeToOff()
        {
            timer = 0f;
            lastLocalRotation = toRotate.localRotation;
            _ValveState = ValveState.TurningOff;
        }

        private void ChangeToNeutral()
        {
            timer = 0f;
            lastLocalRotation = toRotate.localRotation;
            _ValveState = ValveState.TurningNeutral;
        }

        private void ChangeToHot()
        {
            timer = 0f;
            lastLocalRotation = toRotate.localRotation;
            _ValveState = ValveState.TurningHot;
        }

        private void ChangeToCold()
        {
            timer = 0f;
            lastLocalRotation = toRotate.localRotation;
            _ValveState = ValveState.TurningCold;
        }

        private void SetOff()
        {
            timer = 1f;
            _ValveState = ValveState.Off;
            toRotate.localRotation = localRotation_off;
        }

        private void SetNeutral()
        {
            timer = 1f;
            _ValveState = ValveState.Neutral;
            toRotate.localRotation = localRotation_neutral;
        }

        private void SetHot()
        {
            timer = 1f;
            _ValveState = ValveState.Hot;
            toRotate.localRotation = localRotation_hot;
        }

        private void SetCold()
        {
            timer = 1f;
            _ValveState = ValveState.Cold;
            toRotate.localRotation = localRotation_cold;
        }

        protected override void EnterInteractingState()
        {
            base.EnterInteractingState();
            
            // Advances one step from the position that is current or being turned to: Neutral to
            // Hot, Hot to Off, Cold to Neutral, Off to Cold; scoring runs before the state
            // changes.
            if(_ValveState == ValveState.Neutral || _ValveState == ValveState.TurningNeutral)
            {
                PlaySound(turnValve, false);
                TurnHot();
                ChangeToHot();
            }
            else if(_ValveState == ValveState.Hot || _ValveState == ValveState.TurningHot)
            {
                PlaySound(turnValve, false);
                TurnOff();
                ChangeToOff();
            }
            else if(_ValveState == ValveState.Cold || _ValveState == ValveState.TurningCold)
            {
                PlaySound(turnValve, false);
                TurnNeutral();
                ChangeToNeutral();
            }
            else if(_ValveState == ValveState.Off || _ValveState == ValveState.TurningOff)
            {
                PlaySound(turnValve, false);
                TurnCold();
                ChangeToCold();
            }
        }

        public void TurnNeutral()
        {
            // Calls within 0.05 s of the last score are ignored, and the gate is shared, so one
            // Turn method also blocks the others.
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(Interacting, valvePoints, neutralSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        public void TurnOff()
        {
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(Interacting, valvePoints, offSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        public void TurnHot()
        {
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(Interacting, valvePoints, HotSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        public void TurnCold()
        {
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(Interacting, valvePoints, ColdSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            // The turn only progresses while the left hand is stretched; otherwise the timer
            // holds.
            if (Interacting.iKController.GetLeftHandState() != IKController.HandState.Stretched)
            {
                return;
            }

            if(_ValveState == ValveState.TurningOff)
            {
                // At interactTurnSpeed 2 and 60 fps the timer grows about 0.033 a frame and
                // reaches 1 after about 30 frames.
                timer += Time.deltaTime * interactTurnSpeed;
                // This Lerp writes to toRotate, the same transform the origin and the final snap use.
                toRotate.localRotation = Quaternion.Lerp(lastLocalRotation, localRotation_off, timer);
                if(timer >= 1f)
                {
                    SetOff();
                }
            }
            else if(_ValveState == ValveState.TurningNeutral)
            {
                timer += Time.deltaTime * interactTurnSpeed;
                toRotate.localRotation = Quaternion.Lerp(lastLocalRotation, localRotation_neutral, timer);
                if (timer >= 1f)
                {
                    SetNeutral();
                }
            }
            else if(_ValveState == ValveState.TurningHot)
            {
                timer += Time.deltaTime * interactTurnSpeed;
                toRotate.localRotation = Quaternion.Lerp(lastLocalRotation, localRotation_hot, timer);
                if (timer >= 1f)
                {
                    SetHot();
                }
            }
            else if(_ValveState == ValveState.TurningCold)
            {
                timer += Time.deltaTime * interactTurnSpeed;
                toRotate.localRotation = Quaternion.Lerp(lastLocalRotation, localRotation_cold, timer);
                if (timer >= 1f)
                {
                    SetCold();
                }
            }
        }

        /// <summary>
        /// The interaction stays open until the current turn has settled.
        /// </summary>
        protected override bool ExitInteractingStateCondition()
        {
            return timer >= 1f;
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            // Only the valve state follows the base data; rotation is rebuilt locally from it.
            stream.SendNext(_ValveState);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            ValveState valveState = (ValveState)stream.ReceiveNext();
            
            // Unchanged states are skipped so an ongoing turn is not restarted by every packet.
            if(valveState == _ValveState)
            {
                return;
            }

            // Turning states start a local animation from the handle's current rotation; settled
            // states snap to their pose.
            if(valveState == ValveState.TurningOff)
            {
                ChangeToOff();
                return;
            }

            if(valveState == ValveState.TurningNeutral)
            {
                ChangeToNeutral();
                return;
            }

            if(valveState == ValveState.TurningHot)
            {
                ChangeToHot();
                return;
            }

            if(valveState == ValveState.TurningCold)
            {
                ChangeToCold();
                return;
            }

            if(valveState == ValveState.Neutral)
            {
                SetNeutral();
                return;
            }

            if(valveState == ValveState.Hot)
            {
                SetHot();
                return;
            }

            if(valveState == ValveState.Cold)
            {
                SetCold();
                return;
            }

            if(valveState == ValveState.Off)
            {
                SetOff();
                return;
            }
        }
    }

}
