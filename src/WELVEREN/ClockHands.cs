/*
 * Turns clock hands about their local Y axis from the game mode's time every frame. The hands stay
 * still when there is no game mode. The second hand turns once per whole unit of game time. The
 * minute hand moves 6° per minute. The hour hand moves 30° per hour plus a minute-based share, so
 * 3:30 gives 90+15=105°. In DaddysNightmare every angle is negated.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ClockHands : MonoBehaviour
    {
        public Transform secondHand;
        public Transform minuteHand;
        public Transform hourHand;

        public void Update()
        {
            UpdateHands();
        }

        void UpdateHands()
        {
            if (!GameMode.instance)
            {
                return;
            }
            else
            {
                if (GameMode.instance is DaddysNightmare)
                {
                    // % 1 keeps only the fractional part, which is scaled to a full 360° turn.
                    secondHand.localEulerAngles = new Vector3(0f, -(GameMode.instance.GetGameTime() % 1) * 360f, 0f);
                    minuteHand.localEulerAngles = new Vector3(0f, GameMode.instance.GetGameMinutes() * -6f, 0f);
                    hourHand.localEulerAngles = new Vector3(0f, GameMode.instance.GetGameHours() * -30f + (GameMode.instance.GetGameMinutesFloat() / 60f * -30f), 0f);
                }
                else
                {
                    secondHand.localEulerAngles = new Vector3(0f, (GameMode.instance.GetGameTime() % 1) * 360f, 0f);
                    minuteHand.localEulerAngles = new Vector3(0f, GameMode.instance.GetGameMinutes() * 6f, 0f);
                    hourHand.localEulerAngles = new Vector3(0f, GameMode.instance.GetGameHours() * 30f + (GameMode.instance.GetGameMinutesFloat() / 60f * 30f), 0f);
                }
            }

        }
    }
}
