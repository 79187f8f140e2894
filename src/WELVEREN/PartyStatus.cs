using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PartyStatus : MonoBehaviour
    {
        /// <summary>
        /// Text is replaced on every frame with the current lobby type while this component is
        /// enabled.
        /// </summary>
        public Text statusText;

        private void Update()
        {
            // Replaces the text with the current lobby type each frame.
            statusText.text = NetworkManager.CurrentLobbyType.ToString();
        }
    }
}
