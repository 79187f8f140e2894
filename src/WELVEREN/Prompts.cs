/*
 * Two quit prompts for menus. When prompting is turned off and Photon is in offline mode,
 * QuitGamePrompt goes straight to its success step. Both classes ignore a declined prompt result,
 * and QuitMultiplayerPrompt leaves the Photon room when the prompt is accepted.
 */
using Photon.Pun;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WELVEREN
{
    public class QuitGamePrompt : MonoBehaviour
    {
        public Menu selectOnDecline;
        public int screenId = -1;
        public bool showPromptInOfflineMode = true;

        public void QuitMultiplayer(string promptText)
        {
			// Both conditions must hold; otherwise this method takes no action.
			if (showPromptInOfflineMode == false && PhotonNetwork.OfflineMode == true)
			{
				PromptSuccess();
			}
		}

		private void OnPromptComplete(bool success, int rewiredId, string options)
		{
			// A declined prompt ends here.
			if (!success) { return; }

			PromptSuccess();
		}

		private void PromptSuccess()
		{
		}
	}

    public class QuitMultiplayerPrompt : MonoBehaviour
    {
        public Menu selectOnDecline;
        public int screenId = -1;
        public void QuitMultiplayer(string promptText)
        {
        }

        private void OnPromptComplete(bool success, int rewiredId, string options)
        {
            if (!success) { return; }
            PhotonNetwork.LeaveRoom();
        }
    }
}
