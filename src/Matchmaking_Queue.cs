/*
 * Configures one matchmaking queue: the map, gamemode and lobby it uses, player-count limits, team
 * definitions and search timings in seconds.
 */
using UnityEngine;
using static WELVEREN.NetworkManager;

[CreateAssetMenu(fileName = "MatchmakingQueue", menuName = "Scriptables\\Matchmaking")]
public class Matchmaking_Queue : ScriptableObject
{
    [System.Serializable]
    public class Team
    {
        public string TeamName = "Baby";
        public int teamMin = 1;
        public int teamMax = 4;
    }

    public Map_Data map;
    public GamemodeSettings_Data gamemode;
    public WELVERENLobby QueueLobby;
    public string QueueDisplayName = "Classic";
    public int minPlayers = 2;
    public int maxPlayers = 6;
    public int maxLocalPartySize = 4;

    /// <summary>
    /// By default there are two teams, each allowing one to four players.
    /// </summary>
    public Team[] teams = new Team[] { new Team() { TeamName = "Baby", teamMin = 1 , teamMax = 4}, new Team() { TeamName = "Daddy", teamMin = 1, teamMax = 4 } };

    public float searchInterval = 3f;
    public float giveUpTime = 30f;
    /// <summary>
    /// Wait time before starting once the minimum player counts are met.
    /// </summary>
    public float startTimeIfMinimumsHit = 15f;
}
