/*
 * Base for watch screens: it counts notifications added since the last clear, shows that count on
 * a badge text whose parent is shown or hidden with it, and forwards each message to an optional
 * notification zone. Deactivate clears the count and marks the zone's entries read, while Activate
 * and UpdateScreen are empty virtual hooks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class DaddyWatchScreen : MonoBehaviour
    {
        public Text notifications;

        public NotificationZone notificationZone;

        private int curNotifications = 0;

        public virtual void Activate()
        {
        }
        public virtual void Deactivate()
        {
            ClearNotifications();
        }
        public virtual void UpdateScreen()
        {
        }

        public void AddNotification(string message)
        {
            curNotifications++;
            if(notifications)
            {
                notifications.transform.parent.gameObject.SetActive(true);
                notifications.text = curNotifications.ToString();
            }

            if (notificationZone)
            {
                notificationZone.AddNotification(message);
            }
        }

        public void ClearNotifications()
        {
            if (notifications)
            { 
                notifications.transform.parent.gameObject.SetActive(false);
            }
            if(notificationZone)
            {
                notificationZone.MarkCurrentAsRead();
            }
            curNotifications = 0;
        }
    }
}
