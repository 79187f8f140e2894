/*
 * Holds on/off flags, icon styles and a list of notification rects for the watch, and animates
 * those rects into a vertical stack. `ShiftNotifications` eases each entry toward its slot every
 * frame until the first entry sits at y = 0. It then clears `skrt`, the handle that marks the
 * shift as running. `RemoveNotifcation` drops the entry at index 0, and the two `Change` methods
 * set the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class DadWatchNotificationManager : MonoBehaviour
    {
        [System.Serializable]
        public class NotificationIconInfo
        {
            /// <summary>
            /// One style per icon, holding the colours and sprite used to draw a notification.
            /// </summary>
            public Color backgroundColor;
            public Color foregroundColor;
            public Sprite foregroundImage;
        }
        public enum NotificationSubType
        {
            None,
            Sickness,
            TempUp,
            TempDown,
            Oxygen,
        }
        public enum NotificationType
        {
            BabyMonitor,
            Stress,
            Chores,
            Settings,
        };
        public CharacterUI characterUI;
        /// <summary>
        /// Both flags start on and are changed only through `ChangeNotification` and `ChangeSound`.
        /// </summary>
        private bool useNotifications = true;
        private bool useNotificationsSound = true;
        public WatchNotification notificationTemplate;
        private ComponentPool<WatchNotification> myPool;

        /// <summary>
        /// Ordered with index 0 at the top; each entry's index decides its target height.
        /// </summary>
        private List<RectTransform> notifications;

        public NotificationIconInfo[] pics;
        /// <summary>
        /// Holds the running shift coroutine and is set back to null when that coroutine finishes.
        /// </summary>
        Coroutine skrt;

        public void Awake()
        {
        }
        public void Notification(NotificationType type, string message, Character notifier, NotificationSubType subType)
        {
        }

        public void RemoveNotifcation()
        {
            // Removes the front entry. On an empty list, `RemoveAt(0)` throws
            // `ArgumentOutOfRangeException`.
            notifications.RemoveAt(0);
        }

        IEnumerator ShiftNotifications()
        {
            // The loop ends once the list is empty or entry 0 reaches exactly y = 0. The snap
            // below is what lets that exact equality hold.
            while (notifications.Count > 0 && notifications[0].anchoredPosition.y != 0)
            {
                for (int i = 0; i < notifications.Count; i++)
                {
                    // Slot i sits 100 units below the one above it, giving targets 0, -100, -200
                    // and so on.
                    float target = i * -100;
                    // Each frame covers the fraction `deltaTime * 6` of the remaining gap. At 60
                    // fps that is about 10 percent per frame, so the movement slows as it nears
                    // the target.
                    float y = Mathf.Lerp(notifications[i].anchoredPosition.y, target, Time.deltaTime * 6);
                    if (Mathf.Abs(y - target) < 0.01f)
                    {
                        // Snapping once within 0.01 stops the easing from approaching forever and
                        // lets the loop condition become true.
                        y = target;
                    }
                    notifications[i].anchoredPosition = new Vector2(notifications[i].anchoredPosition.x, y);
                }
                yield return null;
            }
            // Clearing the handle marks the shift as no longer running.
            skrt = null;
        }

        public void ChangeSound(bool isOn)
        {
            useNotificationsSound = isOn;
        }

        public void ChangeNotification(bool isOn)
        {
            useNotifications = isOn;
        }
    }
}
