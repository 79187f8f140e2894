/*
 * Shows a character's chat as a world-space bubble and keeps its text and state in step across the
 * network. A StateSystem that starts in Disabled is created in Awake and ticked every frame. On
 * the owning client the text is read from the HUD input field. Photon serialization carries the
 * text and then the state system's own data. Whether the bubble is shown at all depends on mute
 * and block checks and on the local showChat setting. Each time the bubble renders, it moves above
 * the head bone, faces the rendering camera and scales with distance.
 */
using UnityEngine;
using WELVEREN.ChatBoxStates;
using TMPro;
using System;
using UnityEngine.UI;
using Photon.Pun;

namespace WELVEREN {
    /// <summary>
    /// As an IPunObservable, Photon calls OnPhotonSerializeView on this component both to write
    /// data on the owner and to read it on the other clients.
    /// </summary>
    public class ChatBox : MonoBehaviour, IPunObservable  {
        public Character myCharacter{ get; private set; }
        public MeshRenderer chatBoxImage;
        public TextMeshPro chatBoxText;
        StateSystem myStateSystem;
        /// <summary>
        /// Holds the latest chat string; SetCurrentChat moves the old value into lastText before
        /// replacing it.
        /// </summary>
        public string currentChat = "";
        /// <summary>
        /// TextChanged compares this with the displayed text, not with currentChat.
        /// </summary>
        string lastText;
        public ChatSystem chatSystem;
        /// <summary>
        /// Bounds for the scale that OnWillRenderObject blends between by camera distance.
        /// </summary>
        Vector3 minScale = new Vector3(0.03f, 0.03f, 0.03f);
        Vector3 maxScale = new Vector3(0.1f, 0.1f, 0.1f);

        public TMP_InputField GetInputField() {
            return myCharacter.PlayerHUD.chatInputField;
        }
        public MeshRenderer GetChatBoxImage() {
            return chatBoxImage;
        }
        public TextMeshPro GetChatBoxText() {
            return chatBoxText;
        }
        public Character GetCharacter() {
            return myCharacter;
        }
        /// <summary>
        /// Remote copies return the last synced value. The owner reads the input field directly and
        /// caches it in currentChat so the value can be sent.
        /// </summary>
        public string GetCurrentChat() {
            if (!chatSystem.phoView.IsMine) {
                return currentChat;
            }
            currentChat = myCharacter.PlayerHUD.chatInputField.text;
            return currentChat;
        }
        void OnEnable() {

        }

        /// <summary>
        /// Always hides both renderers. The input field is hidden only when the character exists,
        /// is local, is not a bot and has a field assigned.
        /// </summary>
        void OnDisable() {
            chatBoxImage.enabled = false;
            chatBoxText.enabled = false;
            if (myCharacter  && myCharacter.phoView.IsMine  && !myCharacter.IsBot() && myCharacter.PlayerHUD.chatInputField) {
                myCharacter.PlayerHUD.chatInputField.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// The components are looked up here, so they must sit on this object and a child.
        /// </summary>
        private void Awake() {
            chatBoxImage = GetComponent<MeshRenderer>();
            chatBoxText = GetComponentInChildren<TextMeshPro>();
            chatBoxImage.enabled = false;
            chatBoxText.enabled = false;
            // Starts the state machine in Disabled and ticks it once straight away, so the initial
            // state runs before the first frame.
            myStateSystem = new StateSystem(typeof(Disabled), this, true);
            myStateSystem.Update();
            // Paired with the removal in OnDestroy; without it, the handler would keep firing on a
            // destroyed object.
            GameplaySave.OnLocalGamePlaySaveUpdatedOrLoaded += LocalShowChatSettingUpdated;
        }
        private void OnDestroy() {
            GameplaySave.OnLocalGamePlaySaveUpdatedOrLoaded -= LocalShowChatSettingUpdated;
        }
        void Update() {
            myStateSystem.Update();
        }

        public void PhotonUpdate(PhotonStream stream) {
        }

        /// <summary>
        /// The text goes through RealSync and SetCurrentChat first, then the state system uses the
        /// same stream. Photon streams are read by position, so this order must be the same on
        /// every peer.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
            SetCurrentChat(chatBoxText.text.RealSync(stream));
            myStateSystem.PhotonUpdate(stream);
        }
        /// <summary>
        /// The mute and block check applies whatever playerId is given. After that, only playerId 0
        /// changes visibility, using party member 0's showChat. For example, id 2 with an unmuted
        /// character returns and leaves the active state unchanged.
        /// </summary>
        void LocalShowChatSettingUpdated(int playerId) {
            if (!CanChatWithCharacter()) {
                gameObject.SetActive(false);
                return;
            }
            if (playerId!= 0) {
                return;
            }
            if (!PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showChat) {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
        }
        /// <summary>
        /// A bubble with no character yet stays allowed. With no NetworkManager, chat is refused.
        /// </summary>
        private bool CanChatWithCharacter() {
            if (myCharacter == null) {
                return true;
            }
            string gamertag = NetworkPlayers.GetGamertag(myCharacter.phoView.Owner, myCharacter.playerId);
            if (NetworkManager.instance == null) {
                return false;
            }
            if (NetworkManager.instance.IsMuted(gamertag)) {
                return false;
            }
            if (PartyManager.instance.IsBlocked(gamertag)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parents the bubble to the character, resets its local transform and links back through
        /// character.chatBox, then applies the visibility rules.
        /// </summary>
        public void SetCharacter(Character character) {
            myCharacter = character;
            transform.parent = myCharacter.transform;
            transform.LocalReset();
            myCharacter.chatBox = this;
            gameObject.SetLayerRecursively(Layers.Default);
            LocalShowChatSettingUpdated(0);
        }

        /// <summary>
        /// Ignored while Disabled. Done keeps the typed text, while Canceled and LostFocus empty
        /// the field before CloseOrSend. Any other status returns without action.
        /// </summary>
        void KeyboardStatusChanged(TouchScreenKeyboard.Status status) {
            if(myStateSystem.GetStateType()==typeof(Disabled)) {
                Debug.LogError("Not typing.");
                return;
            }
            Debug.LogError("Keyboard status: " + status.ToString());
            switch (status) {
                case TouchScreenKeyboard.Status.Done:
                    break;
                case TouchScreenKeyboard.Status.Canceled:
                case TouchScreenKeyboard.Status.LostFocus:
                    GetInputField().text = string.Empty;
                    break;
                default:
                    return;
            }
            if (myStateSystem.GetStateType() == typeof(Active)) {
                (myStateSystem.ActiveState as Active).CloseOrSend();
            } else if(myStateSystem.GetStateType() == typeof(TypingChat)) {
                (myStateSystem.ActiveState as TypingChat).CloseOrSend();
            }
        }

        /// <summary>
        /// True whenever the displayed text differs from the value held before the last
        /// SetCurrentChat.
        /// </summary>
        public bool TextChanged() {
            if (chatBoxText.text == lastText) {
                return false;
            }
            return true;
        }

        public void SetCurrentChat(string newChat) {
            lastText = currentChat;
            currentChat = newChat;
        }

        /// <summary>
        /// True only for the owning client's non-bot character belonging to the local player, while
        /// its input field object is active.
        /// </summary>
        public bool IsTyping() {
            if (!chatSystem.phoView.IsMine) {
                return false;
            }
            if (myCharacter.mainOwner != PhotonNetwork.LocalPlayer) {
                return false;
            }
            if (myCharacter.IsBot()) {
                return false;
            }
            return myCharacter.PlayerHUD.chatInputField.gameObject.activeSelf;
        }

        /// <summary>
        /// Runs for each camera that renders the bubble and places it 0.4 units above the head
        /// bone.
        /// </summary>
        void OnWillRenderObject() {
            transform.position = GetCharacter().animController.GetBone(HumanBodyBones.Head).position + Vector3.up * 0.4f;
            // Points the bubble at the camera, then tilts it 90 degrees about X.
            transform.rotation = Quaternion.LookRotation(Camera.current.transform.position - transform.position)*Quaternion.Euler(90,0,0);
            // The blend factor is (distance - 1) * 0.1 and is clamped by Lerp to 0..1. At distance
            // 6 it is 0.5, giving a scale of 0.065. At 1 or less the scale is 0.03, and at 11 or
            // more it is 0.1.
            transform.localScale = Vector3.Lerp(minScale, maxScale, 
                (Vector3.Distance(Camera.current.transform.position, transform.position)-1.0f)*0.1f);
        }

        /// <summary>
        /// On the owner, GetCurrentChat first refreshes from the input field. A non-empty chat
        /// moves to Active and an empty one to Disabled.
        /// </summary>
        public void ForceSend() {
            if (!GetCurrentChat().Equals(string.Empty)) {
                myStateSystem.SetState(typeof(Active));
            } else {
                myStateSystem.SetState(typeof(Disabled));
            }
        }
    }
}
