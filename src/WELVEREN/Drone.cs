/*
 * Exposes the drone's carry point, which is used as the parent for delivery boxes and as the spawn
 * position for ordered items.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Drone : MonoBehaviour
    {
        public Transform CarryPoint
        {
            get
            {
                return carryPoint_transform;
            }
        }
        public Vector3 CarryPosition
        {
            get => carryPoint_transform.position;

        }
        [SerializeField] private Transform carryPoint_transform;
    }
}
