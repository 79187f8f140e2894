/*
 * Idle chat state: on entry it hides the speech bubble image and text and, for the local owner,
 * the HUD input field; each frame it opens typing on Return or shows a remote character's
 * non-empty chat.
 */
using UnityEngine;

namespace WELVEREN.ChatBoxStates {
    //  Chatbox is disabled. Trivial state.
    public class Disabled : ChatBoxState {
        public override void Activate() {
            if(chatBox.myCharacter == null) { return; }

            chatBox.GetChatBoxImage().enabled = false;
            chatBox.GetChatBoxText().enabled = false;

            if(chatBox.chatSystem.phoView.IsMine == false) { return; }
            if(chatBox == null) { return; }
            if(chatBox.myCharacter.PlayerHUD == null) { return; }

            chatBox.myCharacter.PlayerHUD.chatInputField.gameObject.SetActive(false);
        }

        public override void Update() {
            if(chatBox.myCharacter == null) { return; }

            // If we click enter while disabled, pop out a chat window
            if(ChatButtonDown() && !chatBox.myCharacter.IsPaused() && !chatBox.myCharacter.IsTabbed) {
                stateSystem.SetState(typeof(TypingChat));
            }

            // Remote copies never pass ChatButtonDown, so a non-empty current chat is what moves
            // them to Active.
            if(!chatBox.chatSystem.phoView.IsMine && chatBox.GetCurrentChat().Equals(string.Empty) == false) {
                stateSystem.SetState(typeof(Active));
            }
        }
    }
}
