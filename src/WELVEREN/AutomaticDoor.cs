/*
 * Tracks a physics-driven door's opening angle and its creak sound, and switches the door's
 * rigidbody between physical and kinematic. Awake records the resting local and world rotations
 * and finds the Rigidbody. Start then turns the script off in menus and disables the door when any
 * connected room is disabled. Update turns the angle from the resting rotation into the open flag
 * that Open() returns. The isDisabled flag gates every later SetKinematic call.
 */
using FIMSpace.Jiggling;
using Homebrew;
using UnityEngine;
using UnityEngine.AI;

namespace WELVEREN
{
    public class AutomaticDoor : MonoBehaviour, DoorInterface
    {
        [SerializeField] Room[] connectedRooms;
        [SerializeField, Foldout("Debug")] bool isDisabled;
        private string doorMovingSoundEvent = "General_Doors_Moving";
        private string autoDoor = "AutoDoor";


        [SerializeField] public Rigidbody rb;

        private Quaternion localStartRotation;
        private Quaternion rbStartRotation;

        private Quaternion startCloseRotation;
        public Quaternion lockedRotation;

        private float closeTime;
        public bool locked;

        public float timer;

        [SerializeField] private float openAngle = 10;
        [SerializeField] private bool isOpen;
        private float lastCreakTime;
        private float creakCooldown = 1f;

        private void OnDrawGizmos() {
            Gizmos.DrawIcon(transform.position, autoDoor);  
        }

        void Start()
        {
			lockedRotation = gameObject.transform.rotation;
            // if not in a match, don't use this script.
            if (GameManager.instance != null && GameManager.instance.GetGameState() == GameManager.GameState.Menus) enabled = false;
            else
            { 
				// A low sleep threshold lets the rigidbody keep simulating through slow swings
				// instead of going to sleep early.
				rb.sleepThreshold = 0.02f;
			}

            // if the door is in a disabled room, then disable it.
            for (int i = 0; i < connectedRooms.Length; i++)
            {
                // Several disabled rooms call DisableDoor repeatedly; it logs each time but only
                // changes state on the first call.
                if (connectedRooms[i]._RoomState == Room.RoomState.Disabled) DisableDoor();
            }
        }

        void Awake()
        {
            // Captured in Awake, which Unity runs before Start, so the resting pose exists before
            // anything compares against it.
            localStartRotation = transform.localRotation;
            if (rb == null)
            {
                rb = GetComponent<Rigidbody>();               
            }
			rbStartRotation = transform.rotation;
		}

        private void Update() {
            // Open means at least openAngle degrees from the resting pose; with the default 10, a
            // door swung 12 degrees counts as open and one at 8 does not.
            isOpen = Quaternion.Angle(transform.localRotation, localStartRotation) >= openAngle;
        }
		
        void FixedUpdate()
        {
			// Creaks only while spinning faster than 2 in Unity's radians-per-second units, and at
			// most once per creakCooldown (1 second).
			if(rb.angularVelocity.magnitude > 2 && Time.time - lastCreakTime > creakCooldown) {
				SoundManager.PlaySound(doorMovingSoundEvent, gameObject);
				lastCreakTime = Time.time;
			}
		}

        public float GetCurrentAngle()
        {
            return Quaternion.Angle(transform.localRotation, localStartRotation);
        }


        public void FixedUpdate_ForceClosed()
        {
            closeTime +=Time.fixedDeltaTime * 2f;
        }

        public void ForceClose()
        {
            startCloseRotation = transform.rotation;
            closeTime = 0;
        }

        public void DisableDoor()
        {
            Debug.Log("Disabling door: " + gameObject.name); 
            if (isDisabled) return;
            // Must run before isDisabled is set, because SetKinematic returns early once the flag
            // is true.
            SetKinematic(true);
            isDisabled = true;
        }

        public void EnableDoor()
        {
            // Cleared first so the following SetKinematic call is not blocked.
            isDisabled = false;
            SetKinematic(false);
        }

        public void SetKinematic(bool state)
        {
			// While disabled the door stays kinematic; only EnableDoor can change that.
			if ( isDisabled ) return;
			rb.isKinematic = state;
        }

        public bool Open()
        {
            return isOpen;
        }
    }
}
