/*
 * Runs the menu chat over Photon. SendChatMessage sends the input text as an RPC to every client,
 * including the sender. ReceiveMessage filters by platform, mute and block state before writing
 * the line into a pooled TextMeshPro box. While the menu is open, Update keeps focus on the input
 * field, zeroes the unread count and sends when the first party member presses Start. Leaving the
 * room hides every message box for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using Homebrew;

namespace WELVEREN
{
    public class WELVERENMenuChat : MonoBehaviourPunCallbacks
    {
        [Foldout("Setup", false)] public PhotonView phoView;
        [Foldout("Setup", false)] public TextMeshProUGUI message_prefab;
        [Foldout("Setup", false)] public TMP_InputField inputField;

        [SerializeField] private WELVERENMenu menu;
        /// <summary>
        /// Counts displayed messages since the count was last reset by an open menu or Close.
        /// UnreadChatBubble polls this value.
        /// </summary>
        [SerializeField] private int unreadCount;

        public int UnreadCount
        {
            get { return unreadCount; }
            private set { unreadCount = value; }
        }

        /// <summary>
        /// Pool of cloned message boxes; inactive ones are free for reuse.
        /// </summary>
        private List<TextMeshProUGUI> messages = new List<TextMeshProUGUI>();

        private void Awake()
        {
            // Hides the template so it is never shown itself, which also makes clones of it start
            // inactive.
            message_prefab.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (menu.IsOpen == false)
                return;

            // Messages that arrive while the menu is open are cleared on the next frame, so the
            // badge stays at zero.
            UnreadCount = 0;
            EventSystem.current.SetSelectedGameObject(inputField.gameObject);
            inputField.Select();

            // Only party member 0's Start input sends, and the message is attributed to that
            // member.
            if (PartyManager.instance.PartyMembers[0].MenuControls.Start_down == true)
            {
                SendChatMessage(PartyManager.instance.PartyMembers[0]);
            }
        }

        public void Close()
        {
            UnreadCount = 0;
            ClearMessage();
        }

        public void SendChatMessage(PartyMember sender)
        {
            string message = inputField.text;

            if (string.IsNullOrEmpty(message))
                return;

            // The field is cleared before the RPC, after its text was already copied into message.
            ClearMessage();

            EventSystem.current.SetSelectedGameObject(inputField.gameObject);
            inputField.Select();

            // RpcTarget.All includes this client, so the sender's own line also arrives through
            // ReceiveMessage. The sender's game id arrives there as localId.
            phoView.RPC("ReceiveMessage", RpcTarget.All, PhotonNetwork.LocalPlayer, sender.GetGameId(), message);
        }

        [PunRPC]
        public void ReceiveMessage(Player player, int localId, string message)
        {
            // localId indexes PlayerProperties.Gamertag, so each local player on a client has its
            // own gamertag key.
            string gamertag = (string)NetworkPlayers.GetPlayerProperty(player, NetworkPlayers.PlayerProperties.Gamertag[localId]);
            NetworkManager.Platform platform = (NetworkManager.Platform)(int)NetworkPlayers.GetPlayerProperty(player, NetworkPlayers.PlayerProperties.Platform);

            // Xbox-to-Xbox messages skip the cross-platform test. Otherwise, a message from a
            // different platform is dropped unless CanCommunicateCrossplatform is true. For
            // example, a PC sender to an Xbox receiver with the flag false is discarded, while PC
            // to PC passes.
            if (platform != NetworkManager.Platform.Xbox || NetworkManager.instance.platform != NetworkManager.Platform.Xbox)
            {
                if (platform != NetworkManager.instance.platform)
                {
                    if (PartyManager.CanCommunicateCrossplatform == false)
                    {
                        return;
                    }
                }
            }

            // Mute and block checks both key on the sender's gamertag.
            if (NetworkManager.instance.IsMuted(gamertag) == true)
                return;

            if (PartyManager.instance.IsBlocked(gamertag) == true)
            {
                return;
            }

            // Only the message body is escaped; the sender's name is inserted as returned.
            string messageToSend = NetworkPlayers.GetPlayersName(player, localId) + StaticStrings.COLON + StaticStrings.SPACE + EscapeRichText(message);
            TextMeshProUGUI textBoxToUse = GetTextBox();
            textBoxToUse.gameObject.SetActive(true);
            textBoxToUse.text = messageToSend + "\n";

            // Counts every displayed message, including ones received while the menu is open.
            unreadCount++;
        }

        private static string EscapeRichText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // Wrapping each "<" in noparse makes TextMeshPro show it literally, so a received
            // message cannot open its own rich-text tags.
            return text.Replace("<", "<noparse><</noparse>");
        }

        private TextMeshProUGUI GetTextBox()
        {
            // Returns the first inactive box. Only when all boxes are in use is a new clone added
            // under the template's parent.
            for (int i = 0; i < messages.Count; i++)
            {
                if (messages[i].gameObject.activeSelf == false)
                {
                    return messages[i];
                }
            }

            TextMeshProUGUI textToUse = Instantiate(message_prefab, message_prefab.transform.parent);
            messages.Add(textToUse);
            return textToUse;
        }

        public override void OnLeftRoom()
        {
            base.OnLeftRoom();
            // Hides all boxes, returning them to the pool.
            Clear();
        }

        private void ClearMessage()
        {
            // SetTextWithoutNotify empties the field without firing its change events.
            inputField.SetTextWithoutNotify(string.Empty);
        }

        public void Clear()
        {
            for (int i = 0; i < messages.Count; i++)
            {
                messages[i].gameObject.SetActive(false);
            }
        }
    }
}
