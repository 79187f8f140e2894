/*
 * Asks for confirmation through Prompt. On the accept callback, it shows the fade animator, plays
 * its FadeIn state and then asks Unity to quit.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ExitGame : MonoBehaviour
    {
        [SerializeField] private Animator fade;

        public void PromptQuitGame()
        {
            Prompt.DisplayPrompt("Exit Game", "Are you sure you want to close Who's Your Daddy?!", "Yes Daddy", "No Daddy", QuitApplication);
        }

        private void QuitApplication()
        {
            fade.gameObject.SetActive(true);
            fade.Play("FadeIn");

            // Application.Quit is ignored in the editor, so there the fade is the only visible
            // effect.
            Application.Quit();
        }
    }
}
