/*
 * Shows a text prompt and reports the outcome through a PromptComplete callback carrying success,
 * the Rewired player id and an options string. DisplayPrompt stores the callback and shows the
 * prompt. DisplayPromptAndListen also names a Rewired action that Update polls, so any player who
 * presses it accepts. Either Accept overload clears the listened action, invokes the callback and
 * hides the object.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class MenuPrompt : MonoBehaviour
    {
        /// <summary>
        /// Both Accept overloads pass options as an empty string.
        /// </summary>
        public delegate void PromptComplete(bool accepted, int rewiredId, string options);

        public GameObject prompt;
        public Text promptText;
        public Menu toSelect;

        private Coroutine listener;
        protected PromptComplete onPromptComplete;
        protected Menu prevMenu;

        /// <summary>
        /// An empty string means no action is being listened for, and Update returns early.
        /// </summary>
        private string buttonString = string.Empty;

        /// <summary>
        /// The options argument is accepted but never stored.
        /// </summary>
        public void DisplayPrompt(string promptText, PromptComplete callback, string options = null)
        {
            this.promptText.text = promptText;
            onPromptComplete = callback;
            gameObject.SetActive(true);
            prompt.gameObject.SetActive(true);
        }

        public void DisplayPromptAndListen(string promptText, PromptComplete callback, string toListen, string options = null)
        {
            DisplayPrompt(promptText, callback, options);
            // Set after DisplayPrompt, which does not clear it. A later plain DisplayPrompt
            // therefore keeps any action left listening, unless an Accept has cleared it.
            buttonString = toListen;
        }

        protected virtual void Update()
        {
            if (buttonString == string.Empty) { return; }
            // Listening also waits until a PartyManager exists.
            if (PartyManager.instance == null) { return; }

            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                // The first player by index who pressed the action this frame wins.
                if (ReInput.players.GetPlayer(i).GetButtonDown(buttonString))
                {
                    Accept(true, i);
                    return;
                }
            }
        }

        public void Accept(bool success)
        {
            buttonString = string.Empty;

            // Stays -1 when no player pressed submit or cancel this frame.
            int rewiredId = -1;
            // A submit press keeps the scan going, so a later player can overwrite it; a cancel
            // press stops the loop. For example, player 0 submitting and player 2 cancelling in
            // the same frame gives 2, and players 0 and 1 both submitting gives 1.
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                if (ReInput.players.GetPlayer(i).GetButtonDown(StaticStrings.UISUBMIT))
                {
                    rewiredId = i;
                }
                else if (ReInput.players.GetPlayer(i).GetButtonDown(StaticStrings.UICANCEL))
                {
                    rewiredId = i;
                    break;
                }
            }

            Debug.Log("Prompt complete !");
            if (onPromptComplete != null)
            {
                onPromptComplete.Invoke(success, rewiredId, string.Empty);
            }
            // Deactivates this whole object, not just the prompt child, so Update stops polling.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Used when the player is already known, as when Update detects the listened action.
        /// </summary>
        public void Accept(bool success, int rewiredId)
        {
            buttonString = string.Empty;

            Debug.Log("Prompt complete !");
            if (onPromptComplete != null)
            {
                onPromptComplete.Invoke(success, rewiredId, string.Empty);
            }
            gameObject.SetActive(false);
        }
    }
}
