/*
 * Keeps a buff on whoever occupies the sibling Vehicle. Each frame it gives the occupant the buff,
 * with lifeTime, unless a buff of that type is already present. toBuff remembers the last
 * occupant: a replaced occupant always loses the buff, while one who leaves loses it only if
 * removeBuffOnExit is set.
 */
using UnityEngine;

namespace WELVEREN {
    [RequireComponent(typeof(Vehicle))]
    public class VehicleApplyBuff : MonoBehaviour {
        [SerializeField]
        private Vehicle vehicle;

        [SerializeField]
        private float lifeTime = -1f;

        [SerializeField]
        private bool removeBuffOnExit = true;

        [SerializeField]
        private Buff buff;

        [SerializeField]
        [Header("Debug")]
        private Character toBuff;

        private void Reset() {
            vehicle = GetComponent<Vehicle>();
        }

        private void Update() {
            //No character included
            if (vehicle.Character == null) {
                if (toBuff != null && removeBuffOnExit) {
                    RemoveBuff();
                }
                toBuff = null;
                return;
            }

            if (toBuff != null && toBuff != vehicle.Character) {
                RemoveBuff();
            }

            toBuff = vehicle.Character;

            // Checked by type, so any existing buff of the same type counts.
            if (!toBuff.buffManager.ContainsBuff(buff.GetType())) {
                toBuff.buffManager.Buff(buff, lifeTime);
            }
        }

        private void RemoveBuff() {
            toBuff.buffManager.Remove(buff.GetType());
        }
    }
}
