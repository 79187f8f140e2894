// Stand-in for Steamworks.NET's SteamUserStats: achievements are kept, and StoreStats saves them as stats.json in the remote storage folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static HashSet<string> achievements;

        static SteamUserStats()
        {
            EngineLoop.OnReset += () => achievements = null;
        }

        public static HashSet<string> Achievements => achievements ??= File.Exists(StatsPath) ? JsonSerializer.Deserialize<HashSet<string>>(File.ReadAllText(StatsPath)) : new HashSet<string>();

        static string StatsPath => SteamRemoteStorage.PathOf("stats.json");

        public static bool SetAchievement(string pchName)
        {
            Achievements.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StatsPath));
            // Writes the achievement set to a local file, while Steamworks.NET sends stored stats
            // to Steam's servers.
            File.WriteAllText(StatsPath, JsonSerializer.Serialize(Achievements));
            return true;
        }
    }
}
