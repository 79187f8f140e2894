/*
 * Polls the network manager every frame to show a coloured connection label and to turn the
 * attached button into a reconnect control. Not_Connected, OfflineMode and None count as offline.
 * Only while offline is the button interactable, with a tooltip giving the last disconnect cause,
 * and only then does Reconnect start a new connection. Every other status picks its own label, and
 * a status that matches none of the branches leaves the previous text in place.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
	public class ConnectionStatus : MonoBehaviour
	{
		[SerializeField] private WELVERENButton button;
		[SerializeField] private TextMeshProUGUI status_text;

		string ONLINE_s = "<color=green>ONLINE</color>";
		string OFFLINE_s = "<color=red>OFFLINE</color>";
		string AUTHENTICATING_s = "<color=yellow>Authenticating...</color>";
		string CONNECTING_s = "<color=yellow>CONNECTING...</color>";
		string CHANGING_s = "<color=yellow>CHANGING REGION...</color>";

		string clickToReconnect = "click to reconnect";
		string failureReason = "connection failed:\n";

		bool offline = false;

		private void Update()
		{
			// The result is kept in a field so that Reconnect, called from the button, sees the
			// state from the latest frame.
			offline = (NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Not_Connected
				|| NetworkManager.instance.Status == NetworkManager.ConnectingStatus.OfflineMode
				|| NetworkManager.instance.Status == NetworkManager.ConnectingStatus.None);

			button.Button.interactable = offline;

			// Offline
			if (offline == true)
			{
				button.TooltipTitle = clickToReconnect;
				// The disconnect cause text is appended after the line break that ends
				// failureReason.
				button.TooltipDescription = failureReason + NetworkManager.instance.LastDisconnectCause_string;
			}
			else
			{
				// Only the title is cleared, so the description keeps its last failure text.
				button.TooltipTitle = string.Empty;
			}

			// Change the text to match current connection status
			if (offline == true)
			{
				status_text.text = OFFLINE_s;
			}
			else if (NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected)
			{
				status_text.text = ONLINE_s;
			}
			else if (NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Authenticating)
			{
				status_text.text = AUTHENTICATING_s;
			}
			else if (NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connecting)
			{
				status_text.text = CONNECTING_s;
			}
			else if (NetworkManager.instance.Status == NetworkManager.ConnectingStatus.ChangingRegion)
			{
				status_text.text = CHANGING_s;
			}
		}

		public void Reconnect()
		{
			// Prevents a reconnect while already connected or partway through connecting, even if
			// the call comes from somewhere other than the button.
			if (!offline) return;

			NetworkManager.ConnectToWELVEREN();
		}
	}
}
