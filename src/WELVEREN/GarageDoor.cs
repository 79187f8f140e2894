/*
 * Drives a garage door through closed, opening, open and closing states. A 0 to 1 progress value
 * is written to an Animator float each frame. ToggleDoor starts the motion, and SetGarageDoorState
 * settles the end states with a stop sound. While the door closes, a laser and a repeated raycast
 * between two points reverse it when something on the ray layer blocks it. A child jiggle
 * component shakes faster while the door moves and calms when it stops.
 */
using Homebrew;
using System;
using UnityEngine;
using UnityEngine.Events;
using FIMSpace.Jiggling;

namespace WELVEREN
{
    public class GarageDoor : MonoBehaviour, DoorInterface
    {
        public enum State
        {
            Open,
            Opening,
            Closing,
            Closed
        }
        public State DoorState { get { return state; } }
        
        [SerializeField]
        [Foldout("Debug")]
        State state;

        /// <summary>
        /// Progress per second; 0.25 makes a full open or close take four seconds.
        /// </summary>
        public float openSpeed = 0.25f;


        [SerializeField]
        LineRenderer laser;
        private float rayCooldown = 0.1f;
        float nextRayTime = 0;
        public Transform rayStart;
        public Transform rayEnd;
        public LayerMask rayLayer;



        /// <summary>
        /// Jiggle frequency at rest (x) and while moving (y).
        /// </summary>
        Vector2 jiggleMinMax = new Vector2(0, 48);


        string openSound = "Garage_Door_Open";
        string closeSound = "Garage_Door_Close";
        protected string impactSoundEvent = "Garage_Door_Impact";
        string stop = "Garage_Door_Stop";

        string progress = "Progress";




        Animator anim;
        [SerializeField]
        [Foldout("Debug")]
        bool disabled = false;
        float doorProgress = 0f;
        float rayDistance = 0f;
        FJiggling_Active jiggler;
        float jiggleLerp;
        protected float canPlayImpactSoundTime;

        private void Awake()
        {
            // Fetched here because SetGarageDoorState, called just below, writes to the Animator.
            anim = GetComponent<Animator>();
            if(state != State.Closed)
            {
                SetGarageDoorState(State.Closed);
            }
            doorProgress = 0;
        }

        private void Start()
        {
            anim = GetComponent<Animator>();
            rayDistance = Vector3.Distance(rayStart.position, rayEnd.position);
            jiggler = GetComponentInChildren<FJiggling_Active>();
        }

        private void Update()
        {
            // Once disabled, the component switches itself off and the door freezes where it is.
            if (disabled)
            {
                enabled = false;
                return;
            }
            
            Update_Door();
            Update_Raycast();
            Update_Jiggler();
        }

        protected virtual void SetGarageDoorState(State doorState)
        {
            state = doorState;
            if (state == State.Open)
            {
                doorProgress = 1;
                anim.SetFloat(progress, doorProgress);
                SoundManager.PlaySound(stop, gameObject);
            }
            else if(state == State.Closed)
            {
                doorProgress = 0;
                anim.SetFloat(progress, doorProgress);
                SoundManager.PlaySound(stop, gameObject);
            }
            // The laser shows only during Closing, which is also the only state that raycasts.
            laser.enabled = state == State.Closing;
        }

        public void ToggleDoor()
        {
            if (disabled) return;


            // Reverses mid-motion from the current progress: a closing door starts opening, and an
            // open or opening door starts closing.
            if (state == State.Closed || state == State.Closing)
            {
                SetGarageDoorState(State.Opening);
                SoundManager.PlaySound(openSound, gameObject);
            }
            else
            {
                SetGarageDoorState(State.Closing);
                SoundManager.PlaySound(closeSound, gameObject);
            }
        }

        public void OnCollisionEnter(Collision col)
        {
            if (col.rigidbody.velocity.magnitude > 1 && Time.time > canPlayImpactSoundTime)
            {
                SoundManager.PlaySound(impactSoundEvent, gameObject);
                // Impact sounds play for hits faster than 1 unit per second, at most once every
                // 0.2 seconds.
                canPlayImpactSoundTime = Time.time + 0.2f;
            }
        }

        void Update_Door()
        {
            if (state == State.Opening)
            {
                doorProgress += openSpeed * Time.deltaTime;
                anim.SetFloat(progress, doorProgress);
                if (doorProgress >= 1f)
                {
                    SetGarageDoorState(State.Open);
                }
            }
            else if (state == State.Closing)
            {
                doorProgress -= openSpeed * Time.deltaTime;
                anim.SetFloat(progress, doorProgress);
                if (doorProgress <= 0f)
                {
                    SetGarageDoorState(State.Closed);
                }
            }
        }

        void Update_Raycast()
        {
            if (state == State.Closing && Time.time > nextRayTime)
            {
                nextRayTime = Time.time + rayCooldown;

                // Cast at most every 0.1 seconds along rayStart's forward, over the rayStart to
                // rayEnd distance; a hit reopens the door.
                if (Physics.Raycast(rayStart.position, rayStart.forward, rayDistance, rayLayer))
                {
                    ToggleDoor();
                }
            }
        }

        void Update_Jiggler()
        {
            // Rises by one per second while the door moves and falls while it is still, clamped to
            // 0 to 1. The frequency therefore reaches 48 after one second of motion.
            jiggleLerp += Time.deltaTime * (state == State.Closing || state == State.Opening ? 1f : -1f);
            jiggleLerp = Mathf.Clamp(jiggleLerp, 0f, 1f);
            jiggler.JiggleFrequency = Mathf.Lerp(jiggleMinMax.x, jiggleMinMax.y, jiggleLerp);
        }

        /// <summary>
        /// Applies a received state directly and skips the open and close sounds that ToggleDoor
        /// plays.
        /// </summary>
        public void NetworkStateRecieved(State state)
        {
            SetGarageDoorState(state);
        }
        #region DoorInterface methods

        /// <summary>
        /// Reports every state except Closed as open, including Opening and Closing.
        /// </summary>
        public bool Open()
        {
            return state != State.Closed;
        }

        public void Disable() { disabled = true; }
        #endregion
    }
}
