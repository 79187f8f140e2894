/*
 * Asks for quit confirmation through a prompt menu: accepting calls GameManager's QuitGame, and
 * declining closes the prompt and reopens the main panel.
 */
using UnityEngine;
using Michsky.UI.Zone;
using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public class Quit_button : MonoBehaviour
    {
        [SerializeField]
        private WELVERENPromptMenu prompt;

        [SerializeField]
        private MainPanelManager mainPanel;
        public void PromptQuit()
        {
            prompt.title.text = "Quit Game";
            prompt.DisplayPrompt("Are you sure you want to quit?", "Yes Daddy", "No Daddy", GameManager.instance.QuitGame, CancelQuit);
        }

        /// <summary>
        /// Closes the prompt first, then reopens the main panel to return control to it.
        /// </summary>
        private void CancelQuit()
        {
            prompt.CloseMenu();
            mainPanel.OpenMenu();
        }


    }
}
