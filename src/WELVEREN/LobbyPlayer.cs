/*
 * One row in a lobby list that shows a player's name, platform icon and perks. It is filled either
 * from a local party member or from a Photon player plus that player's party index. The owning
 * lobby sets the row up through the Set methods, and reads LocalId and PhotonPlayer back when
 * switching teams.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public class LobbyPlayer : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI player_name;
        [SerializeField] Image background;
        [SerializeField] Image platform_icon;
		[SerializeField] Image chat_image;
        [SerializeField] WELVERENButton switchTeamButton;
		[SerializeField] PerkDisplay perkDisplay;

        Player photonPlayer;
        int local_id;
        public int LocalId => local_id;
        public Player PhotonPlayer => photonPlayer;

        /// <summary>
        /// Re-checked each frame, so the switch-team button follows a master-client handover
        /// without the lobby notifying each row.
        /// </summary>
        void Update()
        {
			UpdateChatIcon();

            if(switchTeamButton)
			    switchTeamButton.gameObject.SetActive(PhotonNetwork.IsMasterClient);
        }

		/// <summary>
		/// Local members all belong to this machine, so the Photon player is the local one and the
		/// platform icon is hidden.
		/// </summary>
		public void SetPartyMember(PartyMember partyMember)
		{
			player_name.text = partyMember.WELVEREN_Name;

            platform_icon.enabled = false;

            photonPlayer = PhotonNetwork.LocalPlayer;
            local_id = partyMember.GameId;
		}

        /// <summary>
        /// The pair of player and localId identifies one party member of a networked player; the
        /// name lookup uses both.
        /// </summary>
        public virtual void SetPhotonPlayer(Player player, int localId)
        {
            player_name.text = NetworkPlayers.GetPlayersName(player, localId);

            photonPlayer = player;
            local_id = localId;

            platform_icon.enabled = true;

            NetworkManager.Platform platform = NetworkPlayers.GetPlayersPlatform(player);

            // A platform that matches none of these three values keeps whatever sprite the image
            // already had.
            if(platform == NetworkManager.Platform.Xbox)
            {
                platform_icon.sprite = PlatformIcons.Xbox;
            }
            else if(platform == NetworkManager.Platform.PC)
            {
                platform_icon.sprite = PlatformIcons.Steam;
            }
            else if(platform == NetworkManager.Platform.Mobile)
            {
                platform_icon.sprite = PlatformIcons.Mobile;
            }
			
            GetGameChatTarget();
        }

        public void SetBackgroundColor(Color c)
        {
            background.color = c;
        }

        public void SetCharacterType(CharacterType type)
        {
			perkDisplay.Display(this, type);
        }

		void GetGameChatTarget()
		{
		}

        void OnDisable()
        {
        }

		/// <summary>
		/// Runs every frame and keeps the chat image switched off.
		/// </summary>
		void UpdateChatIcon()
		{
            if (chat_image == null)
            {
                return;
			}

            chat_image.enabled = false;
        }
    }
}
