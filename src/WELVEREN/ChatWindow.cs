using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;


namespace WELVEREN
{
    /// <summary>
    /// Shows incoming chat lines with the sender's name and skin icon, and hides the backing after
    /// chatActiveTime seconds without a new message.
    /// </summary>
    public class ChatWindow : MonoBehaviour
    {
        //---This is the message prefab
        public ChatMessage babyChatMessage;
        /// <summary>
        /// Robot characters use babyChatMessage; every other character type uses this prefab.
        /// </summary>
        public ChatMessage daddyChatMessage;

        //---This is the white backing behind the chat
        public RectTransform chatRectTransform;

        //---This is the scroll rect containing the chat messages
        [SerializeField]
        ScrollRect scrollRect;
        public VerticalLayoutGroup layout;

        //---This is used to get the player icon
        public Skin_List daddySkins;
        public Skin_List babySkins;

        /// <summary>
        /// The window hides once activeTimer goes past this value, so 5 means about five seconds
        /// after the last message.
        /// </summary>
        [Tooltip("How long the window should be active after recieving a message")]
        public float chatActiveTime = 5f;

        CharacterUI characterUI;
        ChatMessage newChatMessage;

        //---How long this has been on for before deactivating
        public float activeTimer = 0;

        private void Start()
        {
            //---Get the character HUD reference to check if the chat is typing
            characterUI = gameObject.GetComponentInParent<CharacterUI>();
        }

        /// <summary>
        /// The player id indexes the per-slot property keys, so one Photon player can own several
        /// characters with separate names and skins.
        /// </summary>
        public void AddMessage(string message, Character character)
        {
            //---Create a new "chat message" from the prefab and assign the correct details
            newChatMessage = Instantiate(character.characterType == CharacterType.Baby ? babyChatMessage : daddyChatMessage);
            // Setting the parent this way keeps the world transform, so LocalReset afterwards
            // clears the position, rotation and scale left over from that.
            newChatMessage.gameObject.transform.parent = layout.transform;
            newChatMessage.gameObject.transform.LocalReset();
            int id = character.playerId;
            Player owner = character.mainOwner;

            //---Determine which icon to use
            Skin_Data skin = character.characterType == CharacterType.Baby ? babySkins.GetSkinByName(NetworkPlayers.GetPlayerProperty(owner, NetworkPlayers.PlayerProperties.BabySkins[id]).ToString()) : daddySkins.GetSkinByName(NetworkPlayers.GetPlayerProperty(owner, NetworkPlayers.PlayerProperties.DaddySkins[id]).ToString());
            Sprite icon = skin.Icon;
            
            //---Fill in
            newChatMessage.Fill(message, NetworkPlayers.GetPlayerProperty(owner, NetworkPlayers.PlayerProperties.NAMES[id]).ToString(), icon);
            
            //---After creating the message, move the scrollrect to the bottom, reset the active timer and enable it if necessary
            scrollRect.verticalNormalizedPosition = 0;
            // Every new message restarts the hide countdown, so a steady stream keeps the window
            // open.
            activeTimer = 0;
            chatRectTransform.gameObject.SetActive(true);
        }

        public void Update()
        {
            //---If the chat window is active
            if (chatRectTransform.gameObject.activeInHierarchy)
            {
                //---Increase the active chat, and if it is longer than the active time (while nothing is happening), deactivate the chat window
                activeTimer += Time.deltaTime;
                // The check is a strict greater-than, so with the default of 5 the window hides on
                // the first frame after five seconds pass.
                if (activeTimer > chatActiveTime)
                {
                    chatRectTransform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// This runs in LateUpdate so it can override any scroll that Update applied this frame.
        /// </summary>
        private void LateUpdate()
        {
            //---If the chat is not currently active (for example with controllers when not opening the chat)
            if (!characterUI.Character.chatBox.IsTyping())
            {
                //---Ensure that it does not scroll up to see previous messages, while not typing
                scrollRect.verticalNormalizedPosition = 0;
                // Turning off vertical scrolling stops wheel or drag input from moving the view
                // back up while the chat is not open for typing.
                scrollRect.vertical = false;
            }
            else
            {
                //---If typing, allow scrolling
                scrollRect.vertical = true;
            }
        }
    }
}
