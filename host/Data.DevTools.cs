// The developer tools' data: the dev players the managers prefab's party manager holds.
using System.Collections.Generic;
using WELVEREN;

namespace Host
{
    public static partial class Data
    {
        /// <summary>The developer-mode players: a baby and a daddy in the first skins.</summary>
        public static List<PartyManager.DeveloperPlayer> DevPlayers() => new List<PartyManager.DeveloperPlayer>
        {
            new PartyManager.DeveloperPlayer { team = 0, babySkin = "OG Baby", daddySkin = "OG Daddy" },
            new PartyManager.DeveloperPlayer { team = 1, babySkin = "OG Baby", daddySkin = "OG Daddy" },
        };
    }
}
