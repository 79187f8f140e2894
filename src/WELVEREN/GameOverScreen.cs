/*
 * Shows the game-over panel with a given message, and hides it again.
 */
using UnityEngine;

namespace WELVEREN
{
    public class GameOverScreen : MonoBehaviour
    {
        public GameObject screen;
        public UnityEngine.UI.Text gameOverText;

        public void Activate(string s)
        {
            // The text is set before the panel is activated, so the panel never shows stale text.
            gameOverText.text = s;
            screen.SetActive(true);
        }
        public void Deactivate()
        {
            screen.SetActive(false);
        }
    }
}
