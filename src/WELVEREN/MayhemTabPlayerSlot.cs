/*
 * Extends a lobby player entry with a score text. The text shows one networked stat for the slot's
 * player and party index, or is hidden when the stat is NONE.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

namespace WELVEREN
{
    public class MayhemTabPlayerSlot : LobbyPlayer
    {
        [SerializeField] TextMeshProUGUI playerName;
        [SerializeField] TextMeshProUGUI playerScore;

        public void ShowStat(ProfileSave.StatId stat)
        {
            if (stat == ProfileSave.StatId.NONE)
            {
                playerScore.enabled = false;
                return;
            }

            // Display the stat / points
            int statAmt = NetworkPlayers.GetPlayerStat(PhotonPlayer, stat, LocalId);
            playerScore.text = statAmt.ToString();
        }
    }
}
