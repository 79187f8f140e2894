// The online jobs' data: the matchmaking queue, and the house map and classic mode that lobbies and queues start (plain ones, until the match data lands).
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static partial class Data
    {
        /// <summary>The house map as "Map/TheHouse_Data" holds it: its scene, no rooms.</summary>
        public static Map_Data House()
        {
            var map = ScriptableObject.CreateInstance<Map_Data>();
            map.rooms = new Map_Data.Room[0];
            return map;
        }

        /// <summary>The classic mode as "Gamemodes/Classic" holds it: babies against daddies.</summary>
        public static GamemodeSettings_Data Classic()
        {
            var mode = ScriptableObject.CreateInstance<GamemodeSettings_Data>();
            mode.gamemodeSettings = JsonUtility.FromJson<GamemodeSettings_JSON>(ClassicJson);
            return mode;
        }

        const string ClassicJson = "{\"GamemodePrefabPath\":\"Resources/Gamemode/Classic\",\"GamemodeName\":\"Classic\",\"LoadScreenPrefabName\":\"Playful\","
            + "\"teams\":[{\"type\":0,\"TeamName\":\"Babies\",\"toTrack\":[]},{\"type\":1,\"TeamName\":\"Daddies\",\"toTrack\":[]}],"
            + "\"mapOptions\":{},\"options\":{},\"bonusOptions\":{},\"menuSettings\":{}}";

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
