/*
 * Base for chat box states: Init keeps the owning ChatBox, and ChatButtonDown reports a Return
 * press only for the locally owned character whose playerId is zero or less.
 */
using UnityEngine;

namespace WELVEREN.ChatBoxStates
{
    // Template and framework for chatbox states
    public class ChatBoxState : StateSystem.State
    {
        protected ChatBox chatBox;

        public override void Init(StateSystem stateSystem, MonoBehaviour optionalMono = null)
        {
            base.Init(stateSystem, optionalMono);

            // Direct cast, so passing a MonoBehaviour that is not a ChatBox throws, while null
            // leaves chatBox null.
            chatBox = (ChatBox)optionalMono;
        }

        protected bool ChatButtonDown()
        {
            if(chatBox.chatSystem.phoView.IsMine == false) { return false; }
            if(chatBox.myCharacter.playerId > 0) { return false; }

            return Input.GetKeyDown(KeyCode.Return);
        }
    }
}
