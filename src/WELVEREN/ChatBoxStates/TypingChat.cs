/*
 * Typing state: it shows a bubble cycling through one to three dots, keeps the HUD chat field
 * visible and focused with the cursor freed for the local owner, and on Return, pause or tab hands
 * off through CloseOrSend to Active if there is current chat text or to Disabled otherwise.
 */
using UnityEngine;

namespace WELVEREN.ChatBoxStates {
    // if an input field is required
    public class TypingChat : ChatBoxState {
        private string dot = ".";
        private string twoDots = "..";
        private string threeDots = "...";

        /// <summary>
        /// Seconds into the current dot cycle; set to zero on entry and again once it passes one
        /// second.
        /// </summary>
        private float timer;
        public override void Activate() {
            chatBox.GetChatBoxText().text = ".";
            chatBox.GetChatBoxImage().enabled = !chatBox.myCharacter.dead;
            chatBox.GetChatBoxText().enabled = !chatBox.myCharacter.dead;
            timer = 0.0f;

            if(chatBox.myCharacter == null) {
                stateSystem.SetState(typeof(Disabled));
                return;
            }

            if(chatBox.chatSystem.phoView.IsMine == false) { return; }

            // The field is only cleared and shown when it was hidden, so entering while it is
            // already open keeps its text.
            if(chatBox.myCharacter.PlayerHUD.chatInputField.gameObject.activeSelf == false) {
                chatBox.myCharacter.PlayerHUD.chatInputField.text = string.Empty;
                chatBox.myCharacter.PlayerHUD.chatInputField.gameObject.SetActive(true);
            }

            chatBox.myCharacter.controls.ResetAll();
            chatBox.myCharacter.PlayerHUD.chatInputField.ActivateInputField();
        }

        public override void Update() {
            if(chatBox.myCharacter == null) { stateSystem.SetState(typeof(Disabled)); return; }

            timer += Time.deltaTime;

            if(chatBox.myCharacter.PlayerHUD != null) {
                chatBox.myCharacter.PlayerHUD.chatWindow.chatRectTransform.gameObject.SetActive(true);
                chatBox.myCharacter.PlayerHUD.chatWindow.activeTimer = 0;
            }

            // Later checks overwrite earlier ones: at timer 0.6 the first two match and the bubble
            // ends on two dots; at 0.8 all three match and it shows three.
            if(timer > 0.25f) {
                chatBox.GetChatBoxText().text = dot;
            }

            if(timer > 0.5f) {
                chatBox.GetChatBoxText().text = twoDots;
            }

            if(timer > 0.75f) {
                chatBox.GetChatBoxText().text = threeDots;
            }

            if(timer > 1f) {
                timer = 0;
            }

            if(chatBox.chatSystem.phoView.IsMine) {
                if(chatBox.myCharacter.PlayerHUD.chatInputField.isFocused == false) {
                    chatBox.myCharacter.PlayerHUD.chatInputField.ActivateInputField();
                }

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }

            
            // Pausing or tabbing clears the input field without firing its change events, then
            // closes through the same path as Return.
            if(chatBox.myCharacter.IsPaused() || chatBox.myCharacter.IsTabbed) {
                chatBox.myCharacter.PlayerHUD.chatInputField.SetTextWithoutNotify(string.Empty);
                CloseOrSend(); 
            } else if(ChatButtonDown()) { CloseOrSend(); }
        }

        public void CloseOrSend() {
            if(chatBox.GetCurrentChat().Equals(string.Empty) == false) {
                stateSystem.SetState(typeof(Active));
            } else {
                stateSystem.SetState(typeof(Disabled));
            }
        }
    }
}
