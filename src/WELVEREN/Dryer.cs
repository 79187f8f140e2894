/*
 * A Washer variant that ragdolls every character in its damage zone while running and sends its
 * spin speed to the audio system as a percentage. It never reports a character as dead inside.
 */
using UnityEngine;

namespace WELVEREN {
    public class Dryer : Washer {
        [SerializeField] string DryerSpeedRTCP = "Dryer_Speed";

        protected override void Update() {
            base.Update();
            if (State == WasherState.Running) {
                // Characters break
                for (int i = 0; i < damageZone.InTheZone.Count; i++) {
                    // Called each frame while running, so characters stay in a 1-second ragdoll
                    // for as long as they remain in the zone.
                    damageZone.InTheZone[i].ragdoll.Play(1f);
                }
            }
        }
        
        protected override void Spin() {
            base.Spin();
            
            if (realSpinSpeed >= 1) {
                
                // Example: realSpinSpeed 300 with spinSpeed 600 sends 50.
                SoundManager.SetRTPC(DryerSpeedRTCP, (realSpinSpeed / spinSpeed * 100));
            }
            else if (realSpinSpeed >= 0) {
                // Speeds from 0 up to just below 1 snap to 0 and send 0; negative speeds are left
                // unchanged.
                realSpinSpeed = 0;
                SoundManager.SetRTPC(DryerSpeedRTCP, 0);
            }
        }
        
        protected override bool DeadInside() {
            return false;
        }
    }
}
