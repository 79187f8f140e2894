/*
 * Scores the mayhem mode from players' networked mayhem points and reports winners to the base
 * GameMode. InitializeGameMode_JSON sizes the team arrays and sets the almost-over threshold. Each
 * player property update rebuilds team_scores as cached_scores plus the points of everyone still
 * in the room, and records a free-for-all or team winner once the points limit is reached.
 * OnPlayerLeftRoom moves a leaving player's points into cached_scores so team totals survive the
 * departure. The winner and timeout overrides read these fields.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace WELVEREN
{
    public class Mayhem_Gamemode : GameMode
    {
        [SerializeField] private MayhemHUD FFAhudPrefab;
        [SerializeField] private MayhemHUD_Teams teamHudPrefab;
        [SerializeField] private MayhemTabPlayerSlot mayhemSlot;
        /// <summary>
        /// Per-team totals indexed by the team number NetworkPlayers reports; that number must be
        /// below the team count.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Debug", false)]
        public int[] team_scores;
        /// <summary>
        /// Points banked from players who left, added back in on each recount.
        /// </summary>
        [SerializeField] private int[] cached_scores;
        Player ffa_winner;
        /// <summary>
        /// Stays -1 until a free-for-all winner is found; ffa_winner is null until then.
        /// </summary>
        int ffa_localId = -1;
        /// <summary>
        /// -1 means no team has reached the limit yet.
        /// </summary>
        int team_winner_id = -1;
        [SerializeField, Homebrew.Foldout("Debug", false)]
        int almostOverPointLimit;

        public override void OnPlayerPropertiesUpdate(Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
        {
            base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);

            // Team lists must be initialized
            if (team_scores == null || team_scores.Length == 0) { return; }

            // Reached only after InitializeGameMode_JSON has sized the arrays, since updates
            // before that return early.
            Player[] players = PhotonNetwork.PlayerList;

            // Start from cached scores (if anyone leaves cache is saved for new calc)
            for (int t = 0; t < team_scores.Length; t++)
            {
                // Totals restart from the banked points on every update rather than accumulating,
                // so repeated updates never count a player twice.
                team_scores[t] = cached_scores[t];
            }
            // Count scores
            for (int p = 0; p < players.Length; p++)
            {
                int partyLen = NetworkPlayers.GetPlayersPartySize(players[p]);
                for (int partyId = 0; partyId < partyLen; partyId++)
                {
                    int playersTeam = NetworkPlayers.GetPlayersTeam(players[p], partyId);
                    int playerPoints = NetworkPlayers.GetPlayerStat(players[p], ProfileSave.StatId.MAYHEM_POINTS, partyId);
                    team_scores[playersTeam] += playerPoints;
                    // if we are free for all we can win here
                    if (playerPoints >= Settings.Options.pointsToWin && Settings.Options.XPartyPointsWins && Settings.Options.IsFreeForAll)
                    {
                        // When several members pass the limit, the last one in player order is
                        // kept. Once set, the winner is not cleared by later updates.
                        ffa_winner = players[p];
                        ffa_localId = partyId;
                    }
                }
            }

            // Team score calculation
            if (Settings.Options.XPartyPointsWins)
            {
                // The first team index at or over the limit wins. For example, a limit of 30 with
                // totals 31 and 35 picks team 0, and the early return leaves later teams
                // unchecked.
                for (int t = 0; t < team_scores.Length; t++)
                {
                    if (team_scores[t] >= Settings.Options.pointsToWin)
                    {
                        team_winner_id = t;
                        return;
                    }
                }
            }
        }

        public override void InitializeGameMode_JSON(GamemodeSettings_JSON gamemode)
        {
            base.InitializeGameMode_JSON(gamemode);

            team_scores = new int[gamemode.teams.Count];
            cached_scores = new int[gamemode.teams.Count];
            if (gamemode.Options.XPartyPointsWins)
            {
                // Eighty percent of the limit, truncated: a limit of 25 gives 20, and a limit of 7
                // gives 5.
                almostOverPointLimit = (int)(gamemode.Options.pointsToWin * 0.8f);
            }
        }

        /// <summary>
        /// Returns -1 until a team has reached the limit.
        /// </summary>
        protected override int CheckForWinner()
        {
            return team_winner_id;
        }

        protected override Player CheckForFreeForAllWinner(out int localId)
        {
            localId = ffa_localId;
            return ffa_winner;
        }

        /// <summary>
        /// Picks the team with the highest total. The strict less-than keeps the lower index on
        /// ties, so totals 4, 7, 7 give team 1.
        /// </summary>
        protected override int GetTimeoutWinner()
        {
            int ret = 0;
            for (int i = 1; i < team_scores.Length; i++)
            {
                if (team_scores[ret] < team_scores[i])
                {
                    ret = i;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the party member with the most points, starting from the first player's first
        /// member; ties keep the earlier member. The room must contain at least one player.
        /// </summary>
        protected override Player GetFreeForAllTimeoutWinner(out int localId)
        {
            Player[] players = PhotonNetwork.PlayerList;
            Player ret = players[0];
            localId = 0;
            int points = NetworkPlayers.GetPlayerStat(ret, ProfileSave.StatId.MAYHEM_POINTS, 0);
            for (int p = 0; p < players.Length; p++)
            {
                int partyLen = NetworkPlayers.GetPlayersPartySize(players[p]);
                for (int partyId = 0; partyId < partyLen; partyId++)
                {
                    int playerPoints = NetworkPlayers.GetPlayerStat(players[p], ProfileSave.StatId.MAYHEM_POINTS, partyId);
                    if (playerPoints > points)
                    {
                        ret = players[p];
                        localId = partyId;
                        points = playerPoints;
                    }
                }
            }
            return ret;
        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            base.OnPlayerLeftRoom(otherPlayer);
            // Free-for-all has no team totals, so nothing is banked.
            if (Settings.Options.IsFreeForAll) {  return; }
            // Count scores for this player
            int partyLen = NetworkPlayers.GetPlayersPartySize(otherPlayer);
            for (int partyId = 0; partyId < partyLen; partyId++)
            {
                int playersTeam = NetworkPlayers.GetPlayersTeam(otherPlayer, partyId);
                int playerPoints = NetworkPlayers.GetPlayerStat(otherPlayer, ProfileSave.StatId.MAYHEM_POINTS, partyId);
                cached_scores[playersTeam] += playerPoints;
            }
        }

        /// <summary>
        /// True once any team reaches eighty percent of the limit; otherwise the base class
        /// decides.
        /// </summary>
        protected override bool GetAlmostOver()
        {
            if (Settings.Options.XPartyPointsWins)
            {
                for (int t = 0; t < team_scores.Length; t++)
                {
                    if (team_scores[t] >= almostOverPointLimit)
                    {
                        return true;
                    }
                }
            }
            return base.GetAlmostOver();
        }
    }

}
