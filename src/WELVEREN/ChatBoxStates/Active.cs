/*
 * Runs the chat box state that shows the current chat line for four seconds plus a tenth of a
 * second per character. Activate writes the line into the box and, when the text has changed,
 * posts it to the chat windows of the local player's living characters and of every spectator. On
 * the owning client it then clears and hides the input field. Update lets the chat button open the
 * input field or close or send it. When time runs out, it switches to TypingChat if the player is
 * typing, or to Disabled if not.
 */
using System;
using TMPro;
using UnityEngine;

namespace WELVEREN.ChatBoxStates
{
    public class Active : ChatBoxState
    {
        private float timer;
        private bool typing;

        private float defaultLifetime = 4f;
        private float chatLifetime = 4f;
        public override void Activate()
        {
            timer = 0f;
            typing = false;
            chatBox.GetChatBoxText().text = chatBox.GetCurrentChat();
            // For a 20-character line: 4 + 20 × 0.1 = 6 seconds.
            chatLifetime = defaultLifetime + chatBox.GetCurrentChat().Length * 0.1f;

            // Without an owning character there is nothing to show, so the state hands over to
            // Disabled at once.
            if (chatBox.myCharacter == null)
            {
                stateSystem.SetState(typeof(ChatBoxStates.Disabled));
                return;
            }

            for (int i = 0; i < Character.ActiveCharacters.Count; ++i)
            {
                if (Character.ActiveCharacters[i].mainOwner == Photon.Pun.PhotonNetwork.LocalPlayer && chatBox.TextChanged() && !Character.ActiveCharacters[i].dead)
                    Character.ActiveCharacters[i].PlayerHUD.chatWindow.AddMessage(chatBox.GetCurrentChat(), chatBox.myCharacter);
            }
            // Unlike the character loop above, spectators get every changed line with no dead
            // check.
            for (int j = 0; j < Spectator.Spectators.Count; ++j)
            {
                if (chatBox.TextChanged())
                    Spectator.Spectators[j].ChatSystem.chatWindow.AddMessage(chatBox.GetCurrentChat(), chatBox.myCharacter);
            }

            // Only the client that owns the chat system's photon view clears and hides its own
            // input field.
            if (!chatBox.chatSystem.phoView.IsMine) return;
            chatBox.myCharacter.PlayerHUD.chatInputField.text = string.Empty;
            chatBox.myCharacter.PlayerHUD.chatInputField.gameObject.SetActive(false);
        }

        public override void Update()
        {
            timer += Time.deltaTime;

            if (chatBox.myCharacter == null)
            {
                stateSystem.SetState(typeof(ChatBoxStates.Disabled));
                return;
            }

            if (ChatButtonDown() && !chatBox.myCharacter.IsTabbed && !chatBox.myCharacter.IsPaused())
            {
                if (!typing)
                {
                    typing = true;
                    chatBox.myCharacter.PlayerHUD.chatInputField.gameObject.SetActive(true);
                    chatBox.myCharacter.PlayerHUD.chatInputField.ActivateInputField();
                    chatBox.myCharacter.controls.ResetAll();
                    // Returning here skips the expiry check on the frame that typing starts.
                    return;
                }
                else
                {
                    CloseOrSend();
                }
            }

            // While typing, focus is taken back on every frame the field has lost it.
            if (typing && !chatBox.myCharacter.PlayerHUD.chatInputField.isFocused)
                chatBox.myCharacter.PlayerHUD.chatInputField.ActivateInputField();

            // If time runs out while the field is open, the box goes to TypingChat instead of
            // closing.
            if (timer > chatLifetime)
            {
                if (typing)
                    stateSystem.SetState(typeof(ChatBoxStates.TypingChat));
                else
                    stateSystem.SetState(typeof(ChatBoxStates.Disabled));
            }
        }

        public void CloseOrSend()
        {
            // A non-empty chat asks for Active again, while an empty one just leaves typing and
            // hides the input field.
            if (!chatBox.GetCurrentChat().Equals(string.Empty))
                stateSystem.SetState(typeof(ChatBoxStates.Active));
            else
            {
                typing = false;
                chatBox.myCharacter.PlayerHUD.chatInputField.gameObject.SetActive(false);
            }
        }
    }
}
