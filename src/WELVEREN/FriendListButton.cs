/*
 * UI row for one friend, with name and status texts, status and icon images and a button. It keeps
 * a chat id and an online status code, exposed through getters, and DisableMe hides its object.
 * EnableMe takes no action, so neither stored value is assigned here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class FriendListButton : MonoBehaviour
    {
        /// <summary>
        /// Status codes for comparison with onlineStatus. They are static fields rather than
        /// constants, so they can be changed at runtime.
        /// </summary>
        public static int ONLINE = 2;
        public static int OFFLINE = 0;
        public static int INGAME = 6;
        public static int PRIVATE = 4;

        private int onlineStatus;
        public ChatGUI myChat;

        public Text playerName;
        public Text playerStatus;
        public Image status;
        public Image icon;
        public Button myButt;

        private string chatId;

        public void DisableMe()
        {
            gameObject.SetActive(false);
        }

        public void EnableMe(string chatId, string nickName, int status)
        {
        }

        public string GetChatId()
        {
            return chatId;
        }

        public int GetOnlineStatus()
        {
            return onlineStatus;
        }

    }
}
