/*
 * Profile panel for a networked Photon player. OpenProfileScreen activates the panel, shows the
 * player's nickname and stores the player and local party index for later calls. Level displays
 * appear only for the local Photon player and are filled from that party member's profile save.
 * KickPlayer sends a Kick RPC only when the local client is master and the target is not the local
 * player.
 */
using UnityEngine;
using TMPro;

namespace WELVEREN
{
    public class PlayerProfileScreen : Menu
    {
        public LevelXPDisplay babyLevel;
        public LevelXPDisplay daddyLevel;

        Photon.Realtime.Player player;
        int localId;

        public TextMeshProUGUI playerName;

        public void OpenProfileScreen(Photon.Realtime.Player player, int localId)
        {
            gameObject.SetActive(true);
            playerName.text = player.NickName;

            this.player = player;
            this.localId = localId;
            
            SetupLevelDisplays(player, localId);
        }

        public void KickPlayer()
        {
            if (!player.Equals(Photon.Pun.PhotonNetwork.LocalPlayer) && Photon.Pun.PhotonNetwork.IsMasterClient)
            {
                // The RPC goes only to the target player's client, with localId as its argument.
                NetworkManager.instance.phoView.RPC("Kick", player, localId);
            }
        }

        void SetupLevelDisplays(Photon.Realtime.Player player, int localId)
        {
            babyLevel.gameObject.SetActive(player == Photon.Pun.PhotonNetwork.LocalPlayer);
            daddyLevel.gameObject.SetActive(player == Photon.Pun.PhotonNetwork.LocalPlayer);

            if (player == Photon.Pun.PhotonNetwork.LocalPlayer)
            {
                // localId indexes the local PartyMembers list, so it must be a valid party slot on
                // this machine.
                var save = PartyManager.instance.PartyMembers[localId].GameSaveData.profileSave;
                babyLevel.Setup(save);
                daddyLevel.Setup(save);
            }
        }

    }
}
