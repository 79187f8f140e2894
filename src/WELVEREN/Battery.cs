/*
 * Stores power clamped to 0..maxPower after every Set or Add, so adding 30 to 90 with a max of 100
 * gives 100. HasPower is true only above zero.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Battery : MonoBehaviour 
    {
        [SerializeField] private float maxPower = 100f;
        /// <summary>
        /// The serialized starting value is not clamped until the first Set or Add.
        /// </summary>
        [SerializeField] private float currentPower = 100f;

        public void SetPower(float power) 
        {
            currentPower = power;
            ClampPower();
        }

        public void AddPower(float power) 
        {
            currentPower += power;
            ClampPower();
        }

        public void ClampPower() 
        {
            currentPower = Mathf.Clamp(currentPower, 0, maxPower);
        }

        public float GetPower() 
        {
            return currentPower;
        }

        public bool HasPower
        {
            get 
            {
                return currentPower > 0f;
            }
        }
    }

}
