/*
 * Publishes the local party's setup as custom properties on the local Photon player and reads the
 * same properties back from any player in the room. A network player can carry up to four local
 * party members. Each per-member value has its own key, taken from the PlayerProperties arrays by
 * the member's slot, 0 to 3. Setters fill a Photon Hashtable and send it with SetCustomProperties,
 * and getters return a default when a key is absent. The component also publishes a map-loaded
 * flag on scene loads and room joins, and AllPlayersLoaded checks that flag across the room.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using WELVEREN;
using Photon.Realtime;
using ExitGames.Client.Photon;

/// <summary>
/// Only the first instance is kept. While it is enabled, its callbacks keep the local map-loaded
/// flag current.
/// </summary>
public class NetworkPlayers : MonoBehaviourPunCallbacks
{
    [SerializeField] private bool drawGUI;
    [SerializeField] private float guixPos = 500;
    /// <summary>
    /// Read-only display for the Inspector, rebuilt from the local player's full property set with
    /// one "key:value," entry per line.
    /// </summary>
    [SerializeField] [TextArea(2,100)] private string localPlayer;
    /// <summary>
    /// Set by the first Awake and used to destroy any later copy.
    /// </summary>
    private static NetworkPlayers instance;

    /// <summary>
    /// Custom-property keys. Each array holds one key per local party slot, so any slot index
    /// outside 0..3 throws IndexOutOfRangeException in every method that indexes these arrays.
    /// </summary>
    public static class PlayerProperties
    {
        /// <summary>
        /// Only a fragment of a key: a full stat key is the slot, then STAT, then the numeric stat
        /// id, so slot 1 with stat id 3 gives "1x3".
        /// </summary>
        public static string STAT = "x";
        public static string Platform = "P";
        public static string LOCALPARTYSIZE = "L";
        public static string[] TEAMIDs = new string[4]
        {"T0","T1","T2","T3"};
        public static string[] NAMES = new string[4]
        {"N0","N1","N2","N3"};
        public static string[] DAD_PERK_ONE = new string[4]
         {"d1","d2","d3","d4"};
        public static string[] DAD_PERK_TWO = new string[4]
         {"1d","2d","3d","4d"};
        public static string[] BABY_PERK_ONE = new string[4]
         {"b1","b2","b3","b4"};
        public static string[] BABY_PERK_TWO = new string[4]
         {"1b","2b","3b","4b"};
        public static string[] BABY_SPECS = new string[4]
         {"1s","2s","3s","4s"};
        public static string[] DADDY_SPECS = new string[4]
         {"s1","s2","s3","s4"};
        public static string[] BabyWins = new string[4]
         { "bw1", "bw2", "bw3", "bw4" };
        public static string[] DaddyWins = new string[4]
         { "dw1", "dw2", "dw3", "dw4" };
        public static string[] BabySkins = new string[4]
          { "bs1","bs2","bs3","bs4" };
        public static string[] BabyHats = new string[4]
          { "bh1","bh2","bh3","bh4" };
        public static string[] BabyGlass = new string[4]
          { "bg1","bg2","bg3","bg4" };
        public static string[] DaddySkins = new string[4]
         { "ds1","ds2","ds3","ds4" };
        public static string[] DaddyHats = new string[4]
          { "dh1","dh2","dh3","dh4" };
        public static string[] DaddyGlasses = new string[4]
          { "dg1","dg2","dg3","dg4" };
        public static string[] BabySkinColor = new string[4]
            { "bsk1","bsk2","bsk3","bsk4" };
        public static string[] DaddySkinColor = new string[4]
         { "dsk1","dsk2","dsk3","dsk4" };
        /// <summary>
        /// One flag per network player, not per party slot.
        /// </summary>
        public static string MAP_LOADED = "LS";
        public static string[] Gamertag = new string[4]
         { "U1","U2","U3","U4" };
    }

    private void Awake()
    {
        // The first instance claims the singleton, and any later copy destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        } //if the instance is this than we are fine otherwise something is wrong
        else
        {
            Destroy(gameObject);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Paired with the removal in OnDisable, so a disabled component stops reacting to scene
        // loads.
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

    }


    public override void OnDisable()
    {
        base.OnDisable();
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Every scene except the menu counts as the map being loaded, whatever the load mode.
        if (arg0.name == StaticStrings.MENU_SCENE_STRING)
        {
            SetMapLoaded(false);
        }
        else
        {
            SetMapLoaded(true);
        }
    }


    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);
        // Only changes to the local player rebuild the readout; updates to remote players are
        // ignored here.
        if (targetPlayer == PhotonNetwork.LocalPlayer)
        {
            // Cleared first so the text reflects the full current property set, not just
            // changedProps.
            localPlayer = string.Empty;
            foreach (var key in targetPlayer.CustomProperties.Keys)
            {
                localPlayer += key.ToString() + ":" + targetPlayer.CustomProperties[key].ToString() + ",\n";
            }
        }
    }


    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        // Joining a room starts the flag at false, so AllPlayersLoaded waits until a non-menu
        // scene loads.
        SetMapLoaded(false);
    }
    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        SetMapLoaded(false);
    }
    /// <summary>
    /// Writes only the local player's flag; other clients see it through PlayerIsLoaded.
    /// </summary>
    private static void SetMapLoaded(bool state)
    {
        var p = PhotonNetwork.LocalPlayer;
        var HT = new Hashtable();
        {
            HT.Add(PlayerProperties.MAP_LOADED, state);
        }

        p.SetCustomProperties(HT);
    }
    private static bool PlayerIsLoaded(Player player)
    {
        object loaded = player.CustomProperties[PlayerProperties.MAP_LOADED];
        // A missing key reads as not loaded, so a player that has not published the flag holds
        // AllPlayersLoaded at false.
        return loaded == null ? false : (bool)loaded;
    }

    /// <summary>
    /// Returns false at the first player not loaded. With an empty PlayerList the loop never runs
    /// and the result is true.
    /// </summary>
    public static bool AllPlayersLoaded()
    {
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if (NetworkPlayers.PlayerIsLoaded(player) == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// All six cosmetic keys for one slot go in a single SetCustomProperties call, so other clients
    /// receive them as one update.
    /// </summary>
    public static void SetLocalPlayerSkins(int localId, string BabySkin,
        string BabyHat, string BabyGlasses, string DaddySkin, string DaddyHat, string DaddyGlasses)
    {
        Hashtable HT = new Hashtable();
        {
            HT.Add(PlayerProperties.BabySkins[localId], BabySkin);
            HT.Add(PlayerProperties.BabyHats[localId], BabyHat);
            HT.Add(PlayerProperties.BabyGlass[localId], BabyGlasses);
            HT.Add(PlayerProperties.DaddySkins[localId], DaddySkin);
            HT.Add(PlayerProperties.DaddyHats[localId], DaddyHat);
            HT.Add(PlayerProperties.DaddyGlasses[localId], DaddyGlasses);
            PhotonNetwork.LocalPlayer.SetCustomProperties(HT);
        }
    }

    /// <summary>
    /// playerId is a local party slot, not a Photon actor number.
    /// </summary>
    public static void SetLocalPlayerTeam(int playerId, int teamId)
    {
        var p = PhotonNetwork.LocalPlayer;
        var HT = new Hashtable();
        {
            HT.Add(PlayerProperties.TEAMIDs[playerId], teamId);
        }

        p.SetCustomProperties(HT);
    }

    public static string GetPlayerBabySkin(Player player, int localId)
    {
        object obj = player.CustomProperties[PlayerProperties.BabySkins[localId]];
        // Absent cosmetic keys read as an empty string, as for slots whose skins were never set.
        return obj == null ? string.Empty : (string)obj;
    }
    public static string GetPlayerBabyHat(Player player, int localId)
    {
        object obj = player.CustomProperties[PlayerProperties.BabyHats[localId]];
        return obj == null ? string.Empty : (string)obj;
    }
    public static string GetPlayerBabyGlasses(Player player, int localId)
    {
        object obj = player.CustomProperties[PlayerProperties.BabyGlass[localId]];
        return obj == null ? string.Empty : (string)obj;
    }
    public static string GetPlayerDaddySkin(Player player, int localId)
    {
        object obj = player.CustomProperties[PlayerProperties.DaddySkins[localId]];
        return obj == null ? string.Empty : (string)obj;
    }
    public static string GetPlayerDaddyHat(Player player, int localId)
    {
        object obj = player.CustomProperties[PlayerProperties.DaddyHats[localId]];
        return obj == null ? string.Empty : (string)obj;
    }

    public static string GetPlayerDaddyGlasses(Player player, int localId)
    {
        object obj = player.CustomProperties[PlayerProperties.DaddyGlasses[localId]];
        return obj == null ? string.Empty : (string)obj;
    }

    public static float GetBabySkinColor(Player player, int localId)
    {
        object skinC = player.CustomProperties[PlayerProperties.BabySkinColor[localId]];
        // Absent colours read as 0; a stored value must be a boxed float, as SetSkinColors writes
        // it.
        return skinC == null ? 0 : (float)skinC;
    }

    public static float GetDaddySkinColor(Player player, int localId)
    {
        object skinC = player.CustomProperties[PlayerProperties.DaddySkinColor[localId]];
        return skinC == null ? 0 : (float)skinC;
    }

    public static int GetPlayersTeam(PartyMember partyMember)
    {
        // Always reads the local network player, using the member's GameId as the slot.
        return GetPlayersTeam(PhotonNetwork.LocalPlayer, partyMember.GameId);
    }

    public static int GetBabyPerkOne(Player player, int localId)
    {
        object BabyPerkOne = player.CustomProperties[PlayerProperties.BABY_PERK_ONE[localId]];
        // Absent perks read as -1, the same placeholder that InitializeAllPlayerProperties writes
        // for perk one.
        return BabyPerkOne == null ? -1 : (int)BabyPerkOne;
    }
    public static int GetBabyPerkTwo(Player player, int localId)
    {
        object BabyPerkTwo = player.CustomProperties[PlayerProperties.BABY_PERK_TWO[localId]];
        return BabyPerkTwo == null ? -1 : (int)BabyPerkTwo;
    }

    public static int GetDaddyPerkOne(Player player, int localId)
    {
        object DadPerkOne = player.CustomProperties[PlayerProperties.DAD_PERK_ONE[localId]];
        return DadPerkOne == null ? -1 : (int)DadPerkOne;
    }
    public static int GetDaddyPerkTwo(Player player, int localId)
    {
        object DaddyPerkTwo = player.CustomProperties[PlayerProperties.DAD_PERK_TWO[localId]];
        return DaddyPerkTwo == null ? -1 : (int)DaddyPerkTwo;
    }

    /// <summary>
    /// The slot defaults to 0, and a missing team key reads as team 0.
    /// </summary>
    public static int GetPlayersTeam(Player p, int partyMember = 0)
    {
        object teamID = p.CustomProperties[PlayerProperties.TEAMIDs[partyMember]];
        if (teamID == null)
        {
            teamID = 0;
        }
        return (int)teamID;
    }

    public static void SetSkinColors(int localId, float babySkin, float daddySkin)
    {
        Hashtable HT = new Hashtable();
        {
            HT.Add(PlayerProperties.BabySkinColor[localId], babySkin);
            HT.Add(PlayerProperties.DaddySkinColor[localId], daddySkin);
            PhotonNetwork.LocalPlayer.SetCustomProperties(HT);
        }
    }

    public static object GetPlayerProperty(Player p, string property)
    {
        // Raw lookup that returns null when the key is absent.
        return p.CustomProperties[property];
    }

    /// <summary>
    /// Sends a one-key update. SetPlayerSpecs and SetPlayerWins call it twice each, so they send
    /// two separate updates.
    /// </summary>
    public static void SetLocalPlayerProperty(object property, object value)
    {
        var p = PhotonNetwork.LocalPlayer;
        var HT = new Hashtable();
        {
            HT.Add(property, value);
        }

        p.SetCustomProperties(HT);
    }


    /// <summary>
    /// Writes defaults for all four slots in one update: team 0, empty name and gamertag, perk one
    /// -1 and zero wins, plus platform 1 and the current party size. Perk-two, skin, skin-colour
    /// and spec keys stay unset, so their getters return their fallbacks.
    /// </summary>
    public static void InitializeAllPlayerProperties()
    {
        var p = PhotonNetwork.LocalPlayer;
        var HT = new Hashtable();
        {
            // GetPlayersPlatform later unboxes this int and casts it to NetworkManager.Platform.
            HT.Add(PlayerProperties.Platform, 1);
            HT.Add(PlayerProperties.LOCALPARTYSIZE, PartyManager.PartySize);
            HT.Add(PlayerProperties.TEAMIDs[0], 0);
            HT.Add(PlayerProperties.TEAMIDs[1], 0);
            HT.Add(PlayerProperties.TEAMIDs[2], 0);
            HT.Add(PlayerProperties.TEAMIDs[3], 0);
            HT.Add(PlayerProperties.NAMES[0], string.Empty);
            HT.Add(PlayerProperties.NAMES[1], string.Empty);
            HT.Add(PlayerProperties.NAMES[2], string.Empty);
            HT.Add(PlayerProperties.NAMES[3], string.Empty);
            HT.Add(PlayerProperties.MAP_LOADED, false);
            //PERKS
            HT.Add(PlayerProperties.BABY_PERK_ONE[0], -1);
            HT.Add(PlayerProperties.BABY_PERK_ONE[1], -1);
            HT.Add(PlayerProperties.BABY_PERK_ONE[2], -1);
            HT.Add(PlayerProperties.BABY_PERK_ONE[3], -1);

            HT.Add(PlayerProperties.DAD_PERK_ONE[0], -1);
            HT.Add(PlayerProperties.DAD_PERK_ONE[1], -1);
            HT.Add(PlayerProperties.DAD_PERK_ONE[2], -1);
            HT.Add(PlayerProperties.DAD_PERK_ONE[3], -1);

            HT.Add(PlayerProperties.BabyWins[0], 0);
            HT.Add(PlayerProperties.BabyWins[1], 0);
            HT.Add(PlayerProperties.BabyWins[2], 0);
            HT.Add(PlayerProperties.BabyWins[3], 0);

            HT.Add(PlayerProperties.DaddyWins[0], 0);
            HT.Add(PlayerProperties.DaddyWins[1], 0);
            HT.Add(PlayerProperties.DaddyWins[2], 0);
            HT.Add(PlayerProperties.DaddyWins[3], 0);

            HT.Add(PlayerProperties.Gamertag[0], string.Empty);
            HT.Add(PlayerProperties.Gamertag[1], string.Empty);
            HT.Add(PlayerProperties.Gamertag[2], string.Empty);
            HT.Add(PlayerProperties.Gamertag[3], string.Empty);
        }
        p.SetCustomProperties(HT);
    }

    public static void SetGamertag(int localId, string OnlineId)
    {
        SetLocalPlayerProperty(PlayerProperties.Gamertag[localId], OnlineId);
    }

    public static string GetGamertag(Player p, int localId)
    {
        // Unlike the other string getters, this casts directly, so a missing key returns null
        // rather than an empty string.
        return (string)p.CustomProperties[PlayerProperties.Gamertag[localId]];
    }

    /// <summary>
    /// Writes the team key onto the given player's properties instead of the local player's.
    /// </summary>
    public static void SetRemotePlayerTeam(Player player, int localId, int teamId)
    {
        var p = player;
        var HT = new Hashtable();
        {
            HT.Add(PlayerProperties.TEAMIDs[localId], teamId);
        }

        p.SetCustomProperties(HT);
    }

    public static int GetPlayersPartySize(Player p)
    {
        object partySize = p.CustomProperties[PlayerProperties.LOCALPARTYSIZE];
        // A missing party size reads as 0, so GetPlayerFromName checks no slots for that player.
        if (partySize == null)
        {
            partySize = 0;
        }
        return (int)partySize;
    }
    public static NetworkManager.Platform GetPlayersPlatform(Player p)
    {
        // Needs the Platform key to hold a boxed int, as InitializeAllPlayerProperties stores it.
        return (NetworkManager.Platform)(int)GetPlayerProperty(p, PlayerProperties.Platform);
    }

    public static void SetPlayerPerkIds(int localId, int babyPerkOne, int babyPerkTwo,
        int dadPerkOne, int dadPerkTwo)
    {
        Hashtable HT = new Hashtable();
        {
            HT.Add(PlayerProperties.BABY_PERK_ONE[localId], babyPerkOne);
            HT.Add(PlayerProperties.BABY_PERK_TWO[localId], babyPerkTwo);
            HT.Add(PlayerProperties.DAD_PERK_ONE[localId], dadPerkOne);
            HT.Add(PlayerProperties.DAD_PERK_TWO[localId], dadPerkTwo);
            PhotonNetwork.LocalPlayer.SetCustomProperties(HT);
        }
    }

    public static void SetPlayerSkins(int localId, string BabySkin, string BabyHat, string BabyGlasses,
        string DaddySkin, string DaddyHat, string DaddyGlasses)
    {
        Hashtable HT = new Hashtable();
        {
            HT.Add(PlayerProperties.BabySkins[localId], BabySkin);
            HT.Add(PlayerProperties.BabyHats[localId], BabyHat);
            HT.Add(PlayerProperties.BabyGlass[localId], BabyGlasses);
            HT.Add(PlayerProperties.DaddySkins[localId], DaddySkin);
            HT.Add(PlayerProperties.DaddyHats[localId], DaddyHat);
            HT.Add(PlayerProperties.DaddyGlasses[localId], DaddyGlasses);
            PhotonNetwork.LocalPlayer.SetCustomProperties(HT);
        }
    }

    public static void SetPlayerSpecs(int localId, int babySpec, int daddySpec)
    {
        SetLocalPlayerProperty(PlayerProperties.BABY_SPECS[localId], babySpec);
        SetLocalPlayerProperty(PlayerProperties.DADDY_SPECS[localId], daddySpec);
    }

    public static void SetPlayerWins(int localId, int babyWins, int daddyWins)
    {
        SetLocalPlayerProperty(PlayerProperties.BabyWins[localId], babyWins);
        SetLocalPlayerProperty(PlayerProperties.DaddyWins[localId], daddyWins);
    }

    /// <summary>
    /// Returns the stored name for the local player. For remote players it returns either a
    /// substitute or a cached censored form, depending on PartyManager.CanViewUGC.
    /// </summary>
    public static string GetPlayersName(Player p, int localId)
    {
        string playerName = (string)GetPlayerProperty(p, PlayerProperties.NAMES[localId]);
        if (p == PhotonNetwork.LocalPlayer)
        {
            return playerName;
        }
        if (!PartyManager.CanViewUGC)
        {
            // Without permission to view user content, every call asks NetworkManager for a
            // substitute, and the result is not cached here.
            playerName = NetworkManager.instance.GetRandomPlayerName(playerName);
        }
        //Else if playerName is in the dictionary return the our censored mappings
        //If we haven't already checked this name, we need to check it and cache the result
        else
        {
            if (NetworkManager.instance.nameMappings.ContainsKey(playerName))
            {
                return NetworkManager.instance.nameMappings[playerName];
            }
            // key keeps the uncensored text because CensorWord's out argument reassigns
            // playerName.
            string key = new string(playerName.ToCharArray());
            ForbiddenTermsChecker.instance.CensorWord(playerName, out playerName);
            // Caches the result so each distinct raw name is censored only once.
            NetworkManager.instance.nameMappings.Add(key, playerName);
        }

        return playerName;
    }

    /// <summary>
    /// Compares against the name as GetPlayersName returns it, which for remote players may be
    /// substituted or censored. Scans each player's slots up to its party size and returns the
    /// first match, or null.
    /// </summary>
    public static Player GetPlayerFromName(string PlayerName)
    {
        Player[] list = PhotonNetwork.PlayerList;
        for (int i = 0; i < list.Length; i++)
        {
            int partyMemberCount = GetPlayersPartySize(list[i]);
            for (int j = 0; j < partyMemberCount; j++)
            {
                if (GetPlayersName(list[i], j) == PlayerName)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    public static void SetPartyMemberName(string name, int id)
    {
        // Slot 0's name also becomes the Photon NickName.
        if (id == 0)
        {
            PhotonNetwork.LocalPlayer.NickName = name;
        }
        SetLocalPlayerProperty(PlayerProperties.NAMES[id], name);
    }

    public static int GetPlayerStat(Player player, ProfileSave.StatId stat, int localId)
    {
        // For example, localId 2 with stat id 5 gives the key "2x5". A missing stat reads as 0.
        string statProp = localId + PlayerProperties.STAT + ((int)stat).ToString();
        object statScore = player.CustomProperties[statProp];
        return statScore == null ? 0 : (int)statScore;

    }
    public static int GetLocalPlayerStat(ProfileSave.StatId stat, int localId)
    {
        string statProp = localId + PlayerProperties.STAT + ((int)stat).ToString();
        object statScore = PhotonNetwork.LocalPlayer.CustomProperties[statProp];
        return statScore == null ? 0 : (int)statScore;
    }

    public static void SetLocalPlayerStat(ProfileSave.StatId stat, int localId, int points)
    {
        // Uses the same key format as GetPlayerStat, so a value written here is read back there.
        string statProp = localId + PlayerProperties.STAT + ((int)stat).ToString();
        var p = PhotonNetwork.LocalPlayer;
        var HT = new Hashtable();
        {
            HT.Add(statProp, points);
        }

        p.SetCustomProperties(HT);
    }

    /// <summary>
    /// Zeroes the stat for all four slots on every player in the room, sending the same table to
    /// each player.
    /// </summary>
    public static void ResetStatForAll(ProfileSave.StatId stat)
    {
        Hashtable HT = new Hashtable();
        string statString = PlayerProperties.STAT + ((int)stat).ToString();
        {
            HT.Add("0" + statString, 0);
            HT.Add("1" + statString, 0);
            HT.Add("2" + statString, 0);
            HT.Add("3" + statString, 0);
            foreach (Player player in PhotonNetwork.PlayerList)
            {
                player.SetCustomProperties(HT);
            }
        }

    }

    public static int GetBabyWins(Player player, int localId)
    {
        object numWins = player.CustomProperties[PlayerProperties.BabyWins[localId]];
        if (numWins == null)
        {
            return 0;
        }
        int realWins = (int)numWins;
        // A stored -1 is read as 0, the same as a missing key.
        if (realWins == -1)
        {
            return 0;
        }
        return realWins;
    }

    public static int GetDaddyWins(Player player, int localId)
    {
        object numWins = player.CustomProperties[PlayerProperties.DaddyWins[localId]];
        if (numWins == null)
        {
            return 0;
        }
        int realWins = (int)numWins;
        if (realWins == -1)
        {
            return 0;
        }
        return realWins;
    }
}
