/*
 * Models a burning fuse that moves between off, lit and complete, advancing progress each frame
 * while lit, shrinking the drawn fuse line and moving the spark effect to its end. Fire lights it,
 * while water or Extinguish turns it off, and a lit fuse touching another fuse lights that one
 * too. Each state change plays its sound and raises its UnityEvent. State and progress are
 * synchronized over Photon, so remote copies replay the same transitions.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

namespace WELVEREN
{
    public class Fuse : MonoBehaviour, IPunObservable, Extinguishable
    {
        [SerializeField, Foldout("Properties", false)]
        private float burnSpeed = 0.1f;

        [SerializeField]
        UnityEvent onComplete;

        [SerializeField]
        UnityEvent onLit;

        [SerializeField]
        UnityEvent onOff;

        [SerializeField, Foldout("Setup", true)]
        private ParticleSystem fuse_fx;

        [SerializeField]
        private LineRendererProgress fuseString;

        [SerializeField, Header("Debug")]
        private float progress;

        [SerializeField, Foldout("SFX", false)]
        private string startSound = "Fireworks_Fuse_Start";

        [SerializeField, Foldout("SFX", false)]
        private string stopSound = "Fireworks_Fuse_Stop";

        [SerializeField]
        private State p_fuseState;

        private const string fuse_tag = "Fuse";

        public enum State
        {
            Off,
            Litty,
            Complete,
        }

        public State FuseState
        {
            get
            {
                return p_fuseState;
            }

            protected set
            {
                p_fuseState = value;
            }
        }

        void Awake()
        {
            TurnOff();
        }

        void Start()
        {
            SetFuseFxPosition();
        }

        void Update()
        {
            if (p_fuseState == State.Litty)
                Update_Litty();
        }

        protected virtual void Update_Litty()
        {
            // With burnSpeed 0.1, progress gains 0.1 per second and reaches 1 after 10 seconds. At
            // 4 seconds the line fill is 1 - 0.4 = 0.6.
            progress += Time.deltaTime * burnSpeed;

            fuseString.SetFillAmount(1f - progress);

            SetFuseFxPosition();

            if (progress >= 1f)
                Complete();
        }

        void SetFuseFxPosition()
        {
            // Places the spark effect at the current last point of the fuse line.
            fuse_fx.transform.localPosition = fuseString.LineRenderer.GetPosition(fuseString.LineRenderer.positionCount - 1);
        }

        /// <summary>
        /// Progress is not reset here, so a relit fuse resumes where it stopped. Awake calls this,
        /// so the stop sound and onOff also fire once at startup.
        /// </summary>
        [ContextMenu("Test off")]
        void TurnOff()
        {
            FuseState = State.Off;

            fuse_fx.Stop();

            SoundManager.PlaySound(stopSound, gameObject);

            onOff?.Invoke();
        }

        /// <summary>
        /// Does not check the current state. If progress is already 1 or more, the next Update
        /// completes the fuse again at once.
        /// </summary>
        [ContextMenu("Test lit")]
        public void LetsGetFokingLit()
        {
            FuseState = State.Litty;

            fuse_fx.Play();

            SoundManager.PlaySound(startSound, gameObject);

            onLit?.Invoke();
        }

        /// <summary>
        /// Pins progress to exactly 1 even when the last frame overshot, so 0.98 + 0.05 becomes 1.
        /// It then switches state and raises onComplete.
        /// </summary>
        [ContextMenu("Test Complete")]
        void Complete()
        {
            progress = 1f;

            FuseState = State.Complete;

            onComplete?.Invoke();

            fuse_fx.Stop();

            SoundManager.PlaySound(stopSound, gameObject);
        }

        /// <summary>
        /// Changes only progress, not the state, so the new value drives the burn only while the
        /// fuse is lit.
        /// </summary>
        public void SetProgress(float progress)
        {
            this.progress = progress;
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                // The reader takes values in this same order, state then progress, so these writes
                // and the two reads must stay aligned.
                stream.SendNext(p_fuseState);
                stream.SendNext(progress);
            }

            else if (stream.IsReading)
            {
                State readState = (State)stream.ReceiveNext();
                progress = (float)stream.ReceiveNext();

                // Transitions run only when the received state differs, so sounds and events are
                // not replayed on every network update. Progress is overwritten either way.
                if (readState != FuseState)
                {
                    switch (readState)
                    {
                        case State.Off:
                            TurnOff();
                            break;
                        case State.Litty:
                            LetsGetFokingLit();
                            break;
                        case State.Complete:
                            Complete();
                            break;
                    }
                }
            }
        }

        private void OnDestroy()
        {
            SoundManager.PlaySound(stopSound, gameObject);
        }

        void OnTriggerEnter(Collider other)
        {
            // A neighbouring fuse lights this one only while the neighbour is itself lit. A
            // neighbour that is off or complete has no effect.
            if (other.gameObject.CompareTag(Fire.FIRE_TAG))
                LetsGetFokingLit();

            else if (other.gameObject.CompareTag(Tags.Water))
                TurnOff();

            // Light other fuses in the event they are missing the fire tag
            else if (other.gameObject.CompareTag(fuse_tag) && other.gameObject.GetComponentInParent<Fuse>().FuseState == State.Litty)
                LetsGetFokingLit();
        }

        public void Extinguish(Character extinguisher)
        {
            TurnOff();
        }
    }
}
