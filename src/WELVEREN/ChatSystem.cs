/*
 * Attaches a networked chat panel to a character. The Initialize RPC finds the character by view
 * id. On the owning human client it moves the panel into that player's HUD canvas and gives the
 * HUD the window and input field; on other clients those two components are destroyed.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
	public class ChatSystem : MonoBehaviour, IOnPhotonViewOwnerChange
	{
		public TMP_InputField chatInputField;

		public ChatWindow chatWindow;

		public ChatBox chatBox;

		public PhotonView phoView;

		private RectTransform rectTransform;

		private Character character;

		[PunRPC]
		public void Initialize(int characterId)
		{
			Character component = PhotonView.Find(characterId).GetComponent<Character>();
			character = component;
			rectTransform = GetComponent<RectTransform>();
			// Bots and remote characters keep the chat box but lose the window and input field.
			if (component.phoView.IsMine && !component.IsBot())
			{
				rectTransform.SetParent(component.PlayerHUD.CanvasRect, false);
				rectTransform.LocalReset();
				rectTransform.Reset();
				component.PlayerHUD.chatInputField = chatInputField;
				component.PlayerHUD.chatWindow = chatWindow;
			}
			else
			{
				Object.Destroy(chatWindow);
				Object.Destroy(chatInputField);
			}
			chatBox.SetCharacter(component);
			chatBox.chatSystem = this;
		}

		public void OnOwnerChange(Player newOwner, Player previousOwner)
		{
			chatBox.gameObject.SetActive(value: false);
			base.gameObject.SetActive(value: false);
		}

		public void Steal(SpectatorHUD hud)
		{
			rectTransform.parent = hud.transform;
			rectTransform.LocalReset();
			rectTransform.Reset();
		}

		public void SendMessage()
		{
			// Sends through the character's own chat box rather than the one held here.
			character.chatBox.ForceSend();
		}

		/// <summary>
		/// Destroying the owner's object also removes the networked object on all clients.
		/// </summary>
		private void OnDestroy()
		{
			if (phoView != null && phoView.IsMine)
				PhotonNetwork.Destroy(base.gameObject);
		}
	}
}
