/*
 * Stacks watch notifications in a content rect: each new one is instantiated under it, the rect
 * grows by its height, and all entries are repositioned so the newest sits at the top and older
 * ones move down. MarkCurrentAsRead hides every entry's icon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class NotificationZone : MonoBehaviour
    {
        public RectTransform contentZone;

        public OnWatchNotification toSpawn;

        private List<OnWatchNotification> notifications;

        public void AddNotification(string text)
        {
            if(notifications == null)
            {
                notifications = new List<OnWatchNotification>();
            }

            OnWatchNotification not = Instantiate(toSpawn);
            contentZone.sizeDelta = new Vector2(contentZone.sizeDelta.x, contentZone.sizeDelta.y + not.rectTransform.sizeDelta.y);

            not.transform.SetParent(contentZone);
            not.transform.localScale = Vector3.one;
            not.transform.localPosition = Vector3.zero;
            not.transform.localRotation = Quaternion.identity;

            not.text.text = text;

            // Top-centre anchors and pivot let anchoredPosition count down from the content's top
            // edge.
            not.rectTransform.anchorMin = not.rectTransform.anchorMax = not.rectTransform.pivot = new Vector2(0.5f, 1f);

            notifications.Add(not);

            int index = 0;
            for (int i = notifications.Count - 1; i >= 0; i--)
            {
                // Uses the new entry's height for every row; with height 40 and three entries,
                // positions are 0, -40 and -80 from newest to oldest.
                notifications[i].rectTransform.anchoredPosition = new Vector2(0f, -not.rectTransform.sizeDelta.y * index);
                index++;
            }
        }

        public void MarkCurrentAsRead()
        {
            if(notifications != null)
            {
                for(int i = 0; i < notifications.Count; i++)
                {
                    notifications[i].icon.enabled = false;
                }
            }
        }
    }
}
