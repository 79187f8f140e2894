// The online jobs' data: the matchmaking queue.
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static partial class Data
    {
        /// <summary>The quick-play queue: the house, classic, its lobby, 2 to 6 players.</summary>
        public static Matchmaking_Queue ClassicQueue(Map_Data map, GamemodeSettings_Data mode)
        {
            var queue = ScriptableObject.CreateInstance<Matchmaking_Queue>();
            queue.map = map;
            queue.gamemode = mode;
            queue.QueueLobby = NetworkManager.WELVERENLobby.Classic;
            return queue;
        }
    }
}
