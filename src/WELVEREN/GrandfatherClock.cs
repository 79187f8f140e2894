/*
 * Sets clock hands from game time and, in DaddysNightmare mode, alternates gong on and off periods
 * of random length. Update refreshes the hands every frame, then counts down whichever timer
 * matches gongOn and flips state through GongOn or GongOff. The ambience and the hands run only
 * when a GameMode instance exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN {
    public class GrandfatherClock : MonoBehaviour {
        string clockAmbience = "Clock_Ambience";
        public string GongSound;
        [SerializeField]
        protected float minOnTime;
        [SerializeField]
        protected float maxOnTime;
        [SerializeField]
        protected float minOffTime;
        [SerializeField]
        protected float maxOffTime;
        public float nextOnTime;
        public float nextOffTime;
        public bool gongOn;

        public Transform secondHand;
        public Transform minuteHand;
        public Transform hourHand;
        private void Start () {
            // Mathf.Abs keeps the first countdown non-negative even if the range is set with
            // negative values.
            nextOnTime = Mathf.Abs (UnityEngine.Random.Range (minOffTime, maxOffTime));
            if (GameMode.instance != null)
                SoundManager.PlaySound (clockAmbience, gameObject);
        }

        private void Update () {
            UpdateHands ();
            if (GameMode.instance != null) {
                if (GameMode.instance is DaddysNightmare) {

                    if (gongOn == false) {
                        if (nextOnTime > 0) {
                            nextOnTime -= Time.deltaTime;
                        }
                        if (nextOnTime <= 0 && gongOn == false) {
                            nextOnTime = 0;
                            GongOn ();
                        }
                    } else {
                        if (nextOffTime > 0) {
                            nextOffTime -= Time.deltaTime;
                        }
                    }
                    // Placed outside the else, so the off check also sees an off timer that
                    // reached zero in this frame.
                    if (nextOffTime <= 0 && gongOn == true) {
                        nextOffTime = 0;
                        GongOff ();
                    }
                }
            }

        }

        /// <summary>
        /// The second hand turns once per game-time unit about Y, minutes turn 6 degrees each, and
        /// hours turn 30 degrees each plus the minute fraction. For example, 3:30 gives 90 + 15 =
        /// 105 degrees. In DaddysNightmare every angle is negated, so the hands run the other way.
        /// </summary>
        private void UpdateHands () {
            if (GameMode.instance == null)
                return;
            if (GameMode.instance is DaddysNightmare) {
                // The second hand is optional, while the minute and hour hands are used without a
                // check.
                if (secondHand)
                    secondHand.localEulerAngles = new Vector3 (0, -(GameMode.instance.GetGameTime () % 1) * 360, 0);
                minuteHand.localEulerAngles = new Vector3 (0, 0, -GameMode.instance.GetGameMinutes () * 6);
                hourHand.localEulerAngles = new Vector3 (0, 0, -(GameMode.instance.GetGameHours () * 30) + -(GameMode.instance.GetGameMinutesFloat () / 60 * 30));
                return;
            } else {
                if (secondHand)
                    secondHand.localEulerAngles = new Vector3 (0, (GameMode.instance.GetGameTime () % 1) * 360, 0);
                minuteHand.localEulerAngles = new Vector3 (0, 0, GameMode.instance.GetGameMinutes () * 6);
                hourHand.localEulerAngles = new Vector3 (0, 0, GameMode.instance.GetGameHours () * 30 + (GameMode.instance.GetGameMinutesFloat () / 60 * 30));
            }
        }

        /// <summary>
        /// Plays the gong once at the start of the on period and draws the on duration, stored in
        /// nextOffTime, from minOffTime..maxOffTime.
        /// </summary>
        public void GongOn () {
            SoundManager.PlaySound (GongSound, gameObject);
            nextOffTime = Mathf.Abs (UnityEngine.Random.Range (minOffTime, maxOffTime));
            gongOn = true;
        }

        /// <summary>
        /// Draws the next silent gap from minOnTime..maxOnTime.
        /// </summary>
        public void GongOff () {
            nextOnTime = Mathf.Abs (UnityEngine.Random.Range (minOnTime, maxOnTime));
            gongOn = false;
        }
    }
}
