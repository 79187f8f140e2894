/*
 * Shows the local character's mayhem score beside the best score from every other party slot in
 * the room, with the higher of the two on playerOne. It recomputes on enable, when a character is
 * assigned and when any player's properties change. Once the game is no longer running, one more
 * update goes through and later calls return early.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;
using Photon.Pun;
using Photon.Realtime;

public class MayhemHUD : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private MayhemHUDPlayer playerOne;

    [SerializeField]
    private MayhemHUDPlayer other;

    [SerializeField]
    [Header("Debug")]
    private Character character;
    /// <summary>
    /// Set by the first update that runs while not in game, after which updates are skipped.
    /// </summary>
    private bool appliedAfterGameOver;

    public void SetCharacter(Character c)
    {
        character = c;
        DetermineScores();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        DetermineScores();
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
    {
        base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);
        DetermineScores();
    }

    private void DetermineScores()
    {
        // Lets exactly one refresh through after the game ends, freezing the final scores.
        if(!GameMode.InGame && appliedAfterGameOver)
        {
            return;
        }

        if(!GameMode.InGame)
        {
            appliedAfterGameOver = true;
        }

        if(character == null)
        {
            return;
        }

        // The local score comes from the local stat store for this party slot.
        int localMayhemScore = NetworkPlayers.GetLocalPlayerStat(ProfileSave.StatId.MAYHEM_POINTS, character.playerId);
        Player highestScorePlayer = null;
        int highestScorePlayerId = 0;
        int highestScore = 0;

        // Scans every party slot of every player and skips only the local character's own slot, so
        // other local party members count as rivals.
        foreach(Player player in PhotonNetwork.PlayerList)
        {
            int partySize = NetworkPlayers.GetPlayersPartySize(player);

            for(int i=0;i<partySize;i++)
            {
                if(player == PhotonNetwork.LocalPlayer && i == character.playerId)
                {
                    continue;
                }

                int score = NetworkPlayers.GetPlayerStat(player, ProfileSave.StatId.MAYHEM_POINTS, i);

                // The null check makes the first slot seen the leader even at 0, and ties keep the
                // earlier slot. For example, scores 0, 3, 3 pick the first 3.
                if (score > highestScore || highestScorePlayer == null)
                {
                    highestScorePlayer = player;
                    highestScorePlayerId = i;
                    highestScore = score;

                }
            }
        }
        
        // Reached only when there is no other slot: the local player is shown alone and the second
        // panel is hidden.
        if(highestScorePlayer == null)
        {
            playerOne.Set(PartyManager.instance.PartyMembers[character.playerId].WELVEREN_Name, localMayhemScore);
            playerOne.SetColor(NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, character.playerId));
            other.gameObject.SetActive(false);
            return;
        }

        string playerName = NetworkPlayers.GetPlayersName(highestScorePlayer, highestScorePlayerId);
        int playerTeam = NetworkPlayers.GetPlayersTeam(highestScorePlayer, highestScorePlayerId);

        // A tie keeps the local player on top. For example, local 5 against a best rival of 5 puts
        // the local player on playerOne.
        if(highestScore > localMayhemScore)
        {
            playerOne.Set(playerName, highestScore);
            playerOne.SetColor(playerTeam);

            other.Set(PartyManager.instance.PartyMembers[character.playerId].WELVEREN_Name, localMayhemScore);
            other.SetColor(NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, character.playerId));
        }
        else
        {
            playerOne.Set(PartyManager.instance.PartyMembers[character.playerId].WELVEREN_Name, localMayhemScore);
            playerOne.SetColor(NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, character.playerId));
            other.Set(playerName, highestScore);
            other.SetColor(playerTeam);
        }

        // Re-shown every time because the solo branch above may have hidden it.
        other.gameObject.SetActive(true);
    }
}
