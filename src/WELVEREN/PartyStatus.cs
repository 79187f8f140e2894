using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PartyStatus : MonoBehaviour
    {
        /// <summary>
        /// Text is appended to on every frame and never cleared, so its contents grow without bound
        /// while this component is enabled.
        /// </summary>
        public Text statusText;

        private string nextLine = "\n";

        private void Update()
        {
            // Appends a new line with the current lobby type each frame rather than replacing the
            // text.
            statusText.text += nextLine + NetworkManager.CurrentLobbyType.ToString();
        }
    }
}
