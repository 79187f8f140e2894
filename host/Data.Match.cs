// The match's data assets: the house's map data and the game modes' settings, as the inspector and Resources hand them in.
using UnityEngine;

namespace Host
{
    public static partial class Data
    {
        /// <summary>The house's rooms, in the order of the map scene's Room objects.</summary>
        public static readonly string[] HouseRooms = { "Nursery", "Kitchen" };

        /// <summary>The map the lobby starts with ("Map/TheHouse_Data").</summary>
        public static Map_Data House()
        {
            var map = ScriptableObject.CreateInstance<Map_Data>();
            map.mapName = "TheHouse";
            map.rooms = System.Array.ConvertAll(HouseRooms, r => new Map_Data.Room(r, true));
            return map;
        }

        /// <summary>Classic: babies against daddies, tracking baby deaths.</summary>
        public static readonly string Classic = "{\"GamemodePrefabPath\":\"Resources/Gamemode/Classic\",\"GamemodeName\":\"Classic\",\"BabyMessage\":\"Avoid daddy's love!\",\"DaddyMessage\":\"Keep your baby alive!\",\"LoadScreenPrefabName\":\"Playful\","
            + Teams("[4]", "[]", "{}") + ",\"options\":{\"TimeLimit\":5,\"AllowBabyRespawns\":false,\"AllowDaddyRespawns\":true,\"pointsToWin\":1,\"respawnTime\":3},\"bonusOptions\":{\"BabyHealth\":100,\"DaddyHealth\":100}}";

        /// <summary>Point Party: the first team to the points wins.</summary>
        public static readonly string PointParty = "{\"GamemodePrefabPath\":\"Resources/Gamemode/PointParty\",\"GamemodeName\":\"Point Party\",\"LoadScreenPrefabName\":\"Playful\","
            + Teams("[12]", "[12]", "{\"AllowFreeForAllEdit\":true,\"AllowXPointsWinsEdit\":true,\"pointsToWinIncrementAmount\":100,\"MinPoints\":100,\"MaxPoints\":10000,\"PointsToWin_title\":\"Party Points to Win\"}") + ",\"options\":{\"TimeLimit\":5,\"XPartyPointsWins\":true,\"AllowBabyRespawns\":true,\"AllowDaddyRespawns\":true,\"pointsToWin\":1000,\"respawnTime\":3},\"bonusOptions\":{\"BabyHealth\":100,\"DaddyHealth\":100}}";

        /// <summary>Daddy's Nightmare: the babies run the generators, the daddies hunt with the mode's kit (skin powers for babies only, so no skin item joins the kit).</summary>
        public static readonly string Nightmare = "{\"GamemodePrefabPath\":\"Resources/Gamemode/DaddysNightmare\",\"GamemodeName\":\"Daddy's Nightmare\",\"LoadScreenPrefabName\":\"Playful\","
            + Teams("[]", "[]", "{\"AllowPointsToWinEdit\":false}") + ",\"options\":{\"TimeLimit\":5,\"skinBuffs\":2,\"AllowBabyRespawns\":true,\"AllowDaddyRespawns\":false,\"pointsToWin\":1,\"respawnTime\":3},\"bonusOptions\":{\"BabyHealth\":100,\"DaddyHealth\":100}}";

        /// <summary>The teams with the stats they track, and what the rules menu may edit (menuSettings: its toggles, the points slider's range, step and title).</summary>
        static string Teams(string babyStats, string daddyStats, string menu) => "\"teams\":[{\"type\":0,\"TeamName\":\"Babies\",\"toTrack\":" + babyStats + "},{\"type\":1,\"TeamName\":\"Daddies\",\"toTrack\":" + daddyStats + "}],\"menuSettings\":" + menu + ",\"mapOptions\":{}";

        /// <summary>A game mode's settings asset at its Resources path.</summary>
        public static GamemodeSettings_Data Gamemode(string path, string json)
        {
            var data = ScriptableObject.CreateInstance<GamemodeSettings_Data>();
            data.DataPath = path;
            data.gamemodeSettings = JsonUtility.FromJson<GamemodeSettings_JSON>(json);
            return data;
        }

        /// <summary>A skin list of one entry with its model.</summary>
        public static Skin_List Skins(string name, GameObject model)
        {
            var skin = ScriptableObject.CreateInstance<Skin_Data>();
            skin.skinDisplayName = name;
            skin.SkinPrefab = model;
            var list = ScriptableObject.CreateInstance<Skin_List>();
            list.skins = new[] { skin };
            return list;
        }

        /// <summary>Registers the map and game-mode data at the paths the settings load them from.</summary>
        public static void RegisterMatch()
        {
            Resources.Register("Map/TheHouse_Data", House());
            Resources.Register("Gamemodes/Classic", Gamemode("Gamemodes/Classic", Classic));
            Resources.Register("Gamemodes/PointParty", Gamemode("Gamemodes/PointParty", PointParty));
            Resources.Register("Gamemodes/DaddysNightmare", Gamemode("Gamemodes/DaddysNightmare", Nightmare));
        }
    }
}
