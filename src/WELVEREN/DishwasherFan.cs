/*
 * Spins a fan about world up while the dishwasher is Running, and eases it up and down instead of
 * switching instantly.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DishwasherFan : MonoBehaviour
    {
        [SerializeField]
        private float rotationSpeed = 360;

        [SerializeField]
        private Dishwasher dishwasher;

        [SerializeField]
        private float speedUpMultiplier = 1f;
        private float t;

        private void Update()
        {
            if (dishwasher.WasherState == Dishwasher.State.Running)
            {
                t += Time.deltaTime * speedUpMultiplier;
            }
            else
            {
                t -= Time.deltaTime * speedUpMultiplier;
            }
            // The ramp factor t rises at speedUpMultiplier per second and is clamped to 0–1. At
            // the default of 1, the fan reaches its full 360°/s after one second.
            t = Mathf.Clamp(t, 0, 1);
            if (t > 0)
            {
                transform.Rotate(Vector3.up, Time.deltaTime * rotationSpeed * t, Space.World);
            }
        }
    }
}
