/*
 * Mirrors a chat menu's unread count on a badge. The number is shown as text, and the bubble is
 * active only when the count is above zero.
 */
using UnityEngine;

using TMPro;

namespace WELVEREN
{
    public class UnreadChatBubble : MonoBehaviour
    {
        public WELVERENMenuChat chatMenu;
        public GameObject bubble;
        public TextMeshProUGUI unreadMessages;

        private int currentCount;

        /// <summary>
        /// Refreshes on enable, since the count may have changed while the badge was disabled.
        /// </summary>
        private void OnEnable()
        {
            UpdateBubble();
        }

        private void Update()
        {
            // Polls every frame but rewrites the badge only when the cached count differs.
            if(currentCount != chatMenu.UnreadCount)
            {
                UpdateBubble();
            }
        }

        private void UpdateBubble()
        {
            currentCount = chatMenu.UnreadCount;
            unreadMessages.text = currentCount.ToString();
            bubble.gameObject.SetActive(currentCount > 0);
        }
    }
}
