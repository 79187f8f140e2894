/*
 * Base prompt menu with a message and accept/decline buttons. DisplayPrompt fills the texts and
 * hides any button whose label is null or empty. It rewires both buttons so each runs its optional
 * callback and then closes the prompt, then opens the menu. HandleInput lets any Rewired player's
 * A or B action press the inherited a_button or b_button before falling back to the base input
 * handling.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace WELVEREN
{
    public class WELVERENPromptMenu : WELVERENMenu
    {
        public TextMeshProUGUI title;
        [SerializeField] TextMeshProUGUI message;
        [SerializeField] WELVERENButton accept;
        [SerializeField] WELVERENButton decline;

        string promptA = "A";
        string promptB = "B";

        protected override void HandleInput()
        {
            // A is checked before B for each player, so a player holding both reaches only the A
            // branch. The first press on an active button returns early and skips the base handler
            // for that frame.
            for(int i = 0;i < ReInput.players.playerCount;i++)
            {
                if(ReInput.players.GetPlayer(i).GetButtonDown(promptA))
                {
                    // If the button is missing or hidden, the press is ignored and the loop moves
                    // on to the next player.
                    if(a_button && a_button.gameObject.activeSelf)
                    {
                        a_button.Pressed();
                        return;
                    }
                }
                else if(ReInput.players.GetPlayer(i).GetButtonDown(promptB))
                {
                    if(b_button && b_button.gameObject.activeSelf)
                    {
                        b_button.Pressed();
                        return;
                    }
                }
            }

            base.HandleInput();
        }

        public virtual void DisplayPrompt(string message, string acceptOption, string declineOption, UnityEngine.Events.UnityAction acceptEvent = null, UnityEngine.Events.UnityAction declineEvent = null)
        {
            // The message label is optional here; title is not set by this method.
            if(this.message != null)
            {
                this.message.text = message;
            }
            
            accept.SetText(acceptOption);
            decline.SetText(declineOption);

            // Passing null or string.Empty for declineOption gives a single-button prompt.
            accept.gameObject.SetActive(!string.IsNullOrEmpty(acceptOption));
            decline.gameObject.SetActive(!string.IsNullOrEmpty(declineOption));

            // Listeners are cleared first so callbacks from an earlier prompt don't fire again.
            // CloseMenu is added after the optional callback, so it runs after the callback.
            accept.Button.onClick.RemoveAllListeners();
            if (acceptEvent != null)
            accept.Button.onClick.AddListener(acceptEvent);
            accept.Button.onClick.AddListener(() => CloseMenu());

            decline.Button.onClick.RemoveAllListeners();
            if (declineEvent != null)
            decline.Button.onClick.AddListener(declineEvent);
            decline.Button.onClick.AddListener(() => CloseMenu());

            OpenMenu();
        }
    }
}
