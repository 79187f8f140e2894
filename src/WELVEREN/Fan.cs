/*
 * Spins a ceiling fan whose speed follows four linked vehicles. When any of them is controlled,
 * speed settles toward slow; otherwise it ramps toward fast, and with power off it decays toward
 * stopped. Speed changes by spinupRate each frame, not scaled by time, while the rotation itself
 * is scaled by deltaTime. A re-entry timer and the last character let callers stop the same
 * character re-entering at once.
 */
using Homebrew;
using UnityEngine;
using FIMSpace.Jiggling;
namespace WELVEREN {
    public class Fan : WELVERENObject {
        [Foldout("Fan Properties")]
        public Vehicle vehicle1;
        [Foldout("Fan Properties")]
        public Vehicle vehicle2;
        [Foldout("Fan Properties")]
        public Vehicle vehicle3;
        [Foldout("Fan Properties")]
        public Vehicle vehicle4;
        [Foldout("Fan Properties")]
        public bool powerSwitch = true;
        [Foldout("Fan Properties")]
        public float fast = 8;
        [Foldout("Fan Properties")]
        public float slow = 2;
        [Foldout("Fan Properties")]
        public float stopped = 0;
        [Foldout("Fan Properties")]
        public float fanSpeed = 1;
        /// <summary>
        /// Speed step applied once per frame, so ramp duration depends on frame rate.
        /// </summary>
        [Foldout("Fan Properties")]
        public float spinupRate = 0.05f;
        private Character lastCharacter;
        /// <summary>
        /// Counts down every frame. SetReEnterTimer sets it to 1 second.
        /// </summary>
        public float reEnterTimer = 0;
        public float useableTimer = 0;
        private string fan_loop = "Ceiling_Fan_Loop";
        protected override void Start () {
            base.Start ();
            if (GameMode.instance != null)
                PlaySound (fan_loop);
        }
        void Update () {

            reEnterTimer -= Time.deltaTime;
            useableTimer += Time.deltaTime;
            if (powerSwitch) {
                if (vehicle1.GetVehicleState () == Vehicle.VehicleState.Controlled || vehicle2.GetVehicleState () == Vehicle.VehicleState.Controlled ||
                    vehicle3.GetVehicleState () == Vehicle.VehicleState.Controlled || vehicle4.GetVehicleState () == Vehicle.VehicleState.Controlled) {
                    // Both checks run in the same frame. Above slow, speed falls by one step per
                    // frame, for example from 8 to 2 in 120 frames at 0.05. Below slow, a step
                    // that passes slow is undone at once, so speed stops just under slow.
                    if (fanSpeed < slow) {
                        fanSpeed += spinupRate;
                    }

                    if (fanSpeed > slow) {
                        fanSpeed -= spinupRate;
                    }
                    // fanSpeed is degrees per second about the local forward axis.
                    transform.Rotate (Vector3.forward, Time.deltaTime * fanSpeed, Space.Self);
                } else {
                    // Only ramps upward, so a speed already above fast is kept.
                    if (fanSpeed < fast) {
                        fanSpeed += spinupRate;
                    }
                    transform.Rotate (Vector3.forward, Time.deltaTime * fanSpeed, Space.Self);
                }
            }

            if (!powerSwitch) {
                PlaySound ("Ceiling_Fan_Stop");
                if (fanSpeed > stopped) {
                    fanSpeed -= spinupRate;
                }
                transform.Rotate (Vector3.forward, Time.deltaTime * fanSpeed, Space.Self);
            }

        }

        public void SetReEnterTimer () {
            reEnterTimer = 1;
        }

        /// <summary>
        /// Once the timer has run out, anyone may enter. Within the 1-second window, only a
        /// character other than the last one can. For example, at reEnterTimer 0.4 the last
        /// character gets false and any other gets true.
        /// </summary>
        public bool CharacterCanEnter (Character character) {
            if (reEnterTimer < 0) {
                return true;
            } else if (lastCharacter == character) {
                return false;
            }
            return true;
        }

        public void SetLastCharacter (Character character) {
            lastCharacter = character;
        }
    }
}
