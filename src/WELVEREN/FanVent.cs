/*
 * Switches a fan between on and off phases on fixed timers, enabling its air zone and spinning the
 * fan model only while it is on. Each switch resets the shared timer, so the fan stays on for
 * onTime seconds, then off for offTime seconds, and repeats.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class FanVent : MonoBehaviour
    {
        [Foldout("Properties")]
        [SerializeField]
        private float onTime = 2f;
        [SerializeField]
        [Foldout("Properties")]
        private float offTime = 2f;

        /// <summary>
        /// Degrees per second; the default 90*12 is 1080, which is three full turns a second.
        /// </summary>
        [Foldout("Properties")]
        [SerializeField]
        private float fanspeed = 90*12;

        /// <summary>
        /// Starting phase; the air zone's active state is first changed at the first switch.
        /// </summary>
        [SerializeField]
        private bool isOn;
        [SerializeField]
        private Transform fanToRotate;
        [SerializeField]
        private AirZone airZone;

        private float timer;

        void Update()
        {
            if (isOn)
            {
                // The same timer counts both phases because TurnOn and TurnOff reset it to zero.
                timer += Time.deltaTime;
                if (timer >= onTime)
                {
                    TurnOff();
                }
            }
            else
            {
                timer += Time.deltaTime;
                if (timer >= offTime)
                {
                    TurnOn();
                }
            }


            if (isOn)
            {
                fanToRotate.Rotate(transform.up * fanspeed * Time.deltaTime);
            }
        }

        void TurnOn()
        {
            airZone.gameObject.SetActive(true);
            isOn = true;
            timer = 0f;
        }

        void TurnOff()
        {
            airZone.gameObject.SetActive(false);
            isOn = false;
            timer = 0f;
        }
             

    }
}
