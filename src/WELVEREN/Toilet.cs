/*
 * Simulates a networked toilet with four states (Idle, Flushing, Clogged and Drained), held in
 * p_state and changed through SetState. A player's Flush call runs on the flushing player's own
 * client: it gathers the view IDs of items and characters in the bowl zone and sends them by RPC
 * to all clients. There the RPC either clogs the toilet, or spins the items away and starts
 * flushing. Update keeps animator bools and zone flags in step with the state, maps the valve to
 * Drained or Idle, ends flushing after the flush clip's length, and pushes and drowns whatever
 * sits in a clogged bowl. The state is also streamed over Photon.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class Toilet : WELVERENObject, OverflowInterface
    { 

        [Homebrew.Foldout("Toilet Setup", false)]
        [SerializeField]
        private Animator anim;

        [SerializeField]
        [Homebrew.Foldout("Toilet Setup", false)]
        private ToiletZone toiletZone;
        [SerializeField]
        [Homebrew.Foldout("Toilet Setup", false)]
        private ToiletZone topZone;
        [SerializeField]
        [Homebrew.Foldout("Toilet Setup", false)]
        private Transform flushPoint;
        [Homebrew.Foldout("Toilet Setup", false)]
        [SerializeField]
        private Valve toiletValve;

        [SerializeField]
        [Homebrew.Foldout("Flushing Properties", false)]
        private string flush_handle_trigger = "FlushHandle";

        [SerializeField]
        [Homebrew.Foldout("Flushing Properties", false)]
        private string flushBool = "Flushing";

        [SerializeField]
        [Homebrew.Foldout("Flushing Properties", false)]
        private float flushItemTimeSpinTime = 1; 

        [SerializeField]
        [Homebrew.Foldout("Flushing Properties", false)]
        private AnimationClip flushAnimation;

        [SerializeField]
        [Homebrew.Foldout("Refill Properties", false)]
        private string refill_trigger = "Refill"; 

        [SerializeField]
        [Homebrew.Foldout("Refill Properties", false)]
        private float refillTime = 1;

        [SerializeField]
        [Homebrew.Foldout("Clogged Properties", false)]
        private string clog_bool = "Clogged";

        [SerializeField]
        [Homebrew.Foldout("Drained Properties", false)]
        private string drainedBool = "ShutOff";

        [SerializeField]
        [Homebrew.Foldout("Clogged Properties", false)]
        private ParticleSystem cloggedSystem;

        public ToiletLid topLid;
        public Transform plungerTarget;
        /// <summary>
        /// Earliest Time.time at which clog points may be scored again.
        /// </summary>
        private float canScoreNextTime;
        private float scoreCooldown = 0.05f;
        private Character c;
        public string cloggedToilet = "Clogged The Toilet";
        private int clogPoints = 100;
        private SoundEventLoop overflowSound = new SoundEventLoop("Toilet_Overflowing_Start", "Toilet_Overflowing_Stop");
        private SoundEventLoop refillSound = new SoundEventLoop("Toilet_Filling_Start", "Toilet_Filling_Stop");
        private SoundEventLoop ambience = new SoundEventLoop("Toilet_Ambience", "Toilet_Ambience_Stop");
        
        private string handle_sound = "Toilet_Flush_Handle";
        private string toiletflush = "Toilet_Flush";
        private string toiletcloggedflush = "Toilet_Clog_Flush";
        private string toiletFill = "Toilet_Filling_Start";

        [SerializeField]
        private float babyTorqueForce = 5;

        [SerializeField]
        private float torqueForce = 2;

        private bool toiletRefilling;

        public enum State { Idle, Flushing, Clogged, Drained };

        [Homebrew.Foldout("Toilet Debug", false)]
        [SerializeField]
        private State p_state;
        public State _State
        {
            get
            {
                return p_state;
            }
            // Every assignment resets the shared timer, so Flushing and Clogged timings start from
            // zero in the new state.
            protected set
            {   
                p_state = value;
                timer = 0;

                if (cloggedSystem.isPlaying && p_state != State.Clogged)
                    cloggedSystem.Stop();

                if (p_state == State.Clogged)
                    cloggedSystem.Play();

                toiletZone.gameObject.SetActive(p_state != State.Drained);
                topZone.gameObject.SetActive(p_state != State.Flushing);
            }
        }

        /// <summary>
        /// Reads c, the character last passed to Flush, and awards points only to a Baby, at most
        /// once per 0.05 s. For example, clogs at Time.time 10.00 and 10.03 score once, because the
        /// first sets the next allowed time to 10.05.
        /// </summary>
        public void CloggedPoints()
        {
            if(c.characterType == CharacterType.Baby)
            {
                if (Time.time < canScoreNextTime)
                    return;

                GameMode.ScorePointPartyPoints(c, clogPoints, cloggedToilet);
                canScoreNextTime = Time.time + scoreCooldown;
            }
        }
        private float timer;

        protected override void Start()
        {
            base.Start();
        }

        
        /// <summary>
        /// The handle sound plays even when the flush is refused below; forceUnclog skips only the
        /// handle animation trigger.
        /// </summary>
        public void Flush(Character flusher, bool forceUnclog = false)
        {
            if (!forceUnclog)
                anim.SetTrigger(flush_handle_trigger);
            c = flusher;
            PlaySound(handle_sound);

            // A flush needs the valve On and a state other than Flushing. Clogged is allowed only
            // with forceUnclog.
            if (_State == State.Flushing || toiletValve._ValveState != Valve.ValveState.On)
            {
                Debug.Log("Cannot flush a clogged or flushing toilet.");
                return;
            }

            if (_State == State.Clogged && !forceUnclog)
                return;

            // Only the client that owns the flusher's PhotonView sends the RPC.
            if (flusher.phoView.IsMine)
            {
                int[] itemIdsToFlush = new int[toiletZone.ItemsInTheZone.Count];

                for (int i = 0; i < toiletZone.ItemsInTheZone.Count; i++)
                {
                    itemIdsToFlush[i] = toiletZone.ItemsInTheZone[i].phoView.ViewID;
                }

                int[] characterIds = new int[toiletZone.InTheZone.Count];

                for (int i = 0; i < toiletZone.InTheZone.Count; i++)
                {
                    characterIds[i] = toiletZone.InTheZone[i].phoView.ViewID;
                }

                phoView.RPC("Flush", RpcTarget.All, itemIdsToFlush, characterIds, forceUnclog);
            }

        }

        /// <summary>
        /// RPC overload run on every client with the IDs gathered by the flusher's owner.
        /// </summary>
        [PunRPC]
        public void Flush(int[] itemIdsToFlush, int[] characterIds, bool forceUnclog)
        {
            Debug.Log("The toilet has been flushed.");

            
            if (!forceUnclog)
            {
                // There's something in the toilet. Clog it.
                if (characterIds.Length > 0 || itemIdsToFlush.Length >= 3)
                {
                    CloggedPoints();
                    SetState(State.Clogged);
                    return;
                }
            }

            foreach (int itemToFlushId in itemIdsToFlush)
            {
                // The coroutine is started on the item itself, so it runs on that object rather
                // than on the toilet.
                Item itemToFlush = PhotonView.Find(itemToFlushId).GetComponent<Item>();

                itemToFlush.StartCoroutine(itemToFlush.ShrinkAndSpin(flushItemTimeSpinTime, Vector3.up, flushPoint));
            }

            SetState(State.Flushing);
        }

        private void SetState(State state)
        {
            // Setting the current state again does nothing, so repeated calls from Update or the
            // stream replay no sounds.
            if (state == _State)
                return;

            // The old state's sounds are stopped before the new state is set.
            ExitState(_State);
            _State = state;

            // Ambience runs in every state except Drained.
            if (_State == State.Drained)
            {
                ambience.Stop(gameObject);
            }
            else
            {
                ambience.Play(gameObject);
            }

            if (_State == State.Clogged)
            {
                PlaySound(toiletcloggedflush, false, null);
                overflowSound.Play(toiletZone.gameObject);
              

            }
            else if (_State == State.Flushing)
            {
                refillSound.Play(gameObject);
                PlaySound(toiletflush, false, null);
            }
        }

        private void ExitState(State state)
        {
            if(state == State.Clogged)
            {
                overflowSound.Stop(toiletZone.gameObject);
            }
            if (state == State.Flushing)
            {
                Debug.Log("stopping refill sound");
                refillSound.Stop(gameObject);
            }
        }

        public bool IsOverflowing()
        {
            if (toiletValve._ValveState == Valve.ValveState.On && _State == State.Clogged)
            {
                return true;
            }
            return false;
        }



        protected virtual void Update()
        {

            // A clogged bowl always drowns, and the top zone drowns only while Idle.
            toiletZone.alwaysDrown = _State == State.Clogged;
            topZone.alwaysDrown = _State == State.Idle;

            anim.SetBool(flushBool, _State == State.Flushing);
            anim.SetBool(drainedBool, _State == State.Drained);
            anim.SetBool(clog_bool, _State == State.Clogged);

            // The valve overrides the flush cycle: closing it drains from any state, and reopening
            // it from Drained returns to Idle.
            if (toiletValve._ValveState == Valve.ValveState.Off && _State != State.Drained)
            {
                SetState(State.Drained);
            }
            else if (toiletValve._ValveState == Valve.ValveState.On && _State == State.Drained)
            {
                SetState(State.Idle);
            }

            if (_State == State.Flushing)
            {
                timer += Time.deltaTime;

                // Because the setter zeroed timer, Flushing lasts the flush clip's length; a 2.5 s
                // clip returns to Idle after 2.5 s.
                if (timer >= flushAnimation.length)
                {
                    SetState(State.Idle);
                }
            }
            else if (_State == State.Clogged)
            {
                // while clogged, set every damn baby in the zone to drowning.

                timer += Time.deltaTime;

                for (int i = 0; i < toiletZone.InTheZone.Count; i++)
                {

                    // The timer is shared across characters. Once it passes 0.5 s, the next
                    // character processed is ragdolled and the timer resets, so the rest of the
                    // zone waits for a later half second.
                    if (timer > 0.5f)
                    {
                        Vector3 randomSide = Random.insideUnitSphere;
                        randomSide.y = 0.1f;

                        toiletZone.InTheZone[i].ragdoll.Play(1, false);

                        timer = 0;


                    }

                    // Every character in a clogged bowl is spun and marked drowning on every
                    // frame.
                    toiletZone.InTheZone[i].ragdoll.AddTorque(Vector3.up * babyTorqueForce, ForceMode.VelocityChange);
                    toiletZone.InTheZone[i].stats.SetDrowning(true);
                }

                for (int i = 0; i < toiletZone.ItemsInTheZone.Count; i++)
                {
                    // Items get spin torque with the default force mode.
                    toiletZone.ItemsInTheZone[i].Rigidbody.AddTorque(Vector3.up * torqueForce);
                }
            }
        }

        /// <summary>
        /// Writes the state after the base data, and ReadStream reads it back in the same order.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);

            stream.SendNext(_State);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);

            // Applying the state through SetState runs the same exit and entry sounds on
            // receivers. Its same-state check stops a repeated value from replaying them.
            SetState((State)stream.ReceiveNext());
        }
    }
}
