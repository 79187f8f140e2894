/*
 * Holds the room's gamemode settings as an editable serializable object plus its JSON string, and
 * keeps them in step over Photon. The singleton loads from a ScriptableObject asset on Awake, and
 * the client that creates a room reloads from the default asset unless developer mode is on. Each
 * setter edits the object and re-serializes it. CreateGamemode spawns the gamemode prefab with the
 * JSON as instantiation data, and the path and JSON travel through the view's stream and through
 * an RPC to each joining player. Receivers reload the reference asset only when the path changed,
 * rebuild the object from JSON and raise OnNetworkSettingsRecieved.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;
using Homebrew;
using Photon.Realtime;
using Photon.Pun;
using ExitGames.Client.Photon;

public class GamemodeSettings : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// Parameterless callback signature for listeners that react once settings arrive from the
    /// network.
    /// </summary>
    public delegate void SettingsUpdated();

    public static GamemodeSettings instance;
    /// <summary>
    /// Static, so subscribers need no instance reference. It is raised only by the stream read and
    /// the RPC, never by the local setters.
    /// </summary>
    public static SettingsUpdated OnNetworkSettingsRecieved;

    /// <summary>
    /// Asset applied by OnCreatedRoom when developer mode is off.
    /// </summary>
    [SerializeField]
    [Foldout("Setup", false)]
    private GamemodeSettings_Data defaultGamemode;

    /// <summary>
    /// Asset applied once by the singleton in Awake; if it is null, only createdSettingsFrom is
    /// cleared.
    /// </summary>
    [Foldout("Development", false)]
    [SerializeField]
    private GamemodeSettings_Data settingsOnAwake;

    /// <summary>
    /// Resources path of the reference asset. It is sent instead of the asset so receivers can load
    /// it with Resources.Load.
    /// </summary>
    [SerializeField]
    [Foldout("Debug", false)]
    private string networkedDataPath;

    /// <summary>
    /// Asset the current settings came from; receivers reload it only when its DataPath differs
    /// from the received path.
    /// </summary>
    [SerializeField]
    [Foldout("Debug", false)]
    private GamemodeSettings_Data createdSettingsFrom;

    /// <summary>
    /// Live, mutable copy of the settings that every setter edits before refreshing
    /// serialized_JSON.
    /// </summary>
    [SerializeField]
    [Foldout("Debug", false)]
    private GamemodeSettings_JSON editableJSON;

    /// <summary>
    /// Pretty-printed JSON of editableJSON. This string, not the object, is what gets networked and
    /// handed to the spawned gamemode.
    /// </summary>
    [TextArea(1, 50)]
    [Foldout("Debug", false)]
    [SerializeField]
    private string serialized_JSON;

    /// <summary>
    /// Used to create the gamemode.
    /// </summary>
    public static void CreateGamemode()
    {
        // Only the master client spawns; other clients return with no effect. This reads the
        // static instance, so a GamemodeSettings must already have run Awake.
        if(!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        // Instantiates by the prefab path stored in the settings, at the origin in group 0, with
        // the current JSON string as the only element of the instantiation data.
        PhotonNetwork.Instantiate
        (
            instance.editableJSON.GamemodePrefabPath,
            Vector3.zero, Quaternion.identity, 0,

            new object[] { instance.serialized_JSON }
        );
    }

    // Getters
    public GamemodeSettings_Data ReferenceData { get { return createdSettingsFrom; } }
    /// <summary>
    /// Returns the live object, so edits made through it are not reflected in serialized_JSON until
    /// some setter re-serializes.
    /// </summary>
    public GamemodeSettings_JSON ActiveSettings { get { return editableJSON; } }

    // Monobehaviour
    void Awake()
    {
        // The first instance becomes the singleton and loads settingsOnAwake; duplicates destroy
        // their GameObject immediately. This object is not marked DontDestroyOnLoad.
        if(instance == null)
        {
            instance = this;
            InitializeFromData(settingsOnAwake);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// The source asset is recorded first, even when it is null. A null argument therefore clears
    /// the reference but leaves the previous editable settings and JSON as they were.
    /// </summary>
    public void InitializeFromData(GamemodeSettings_Data data)
    {
        createdSettingsFrom = data;

        if(data == null)
        {
            return;
        }
        
        networkedDataPath = data.DataPath;
        // The copy constructor builds new option objects, so setters change the copy and not the
        // asset's own options.
        editableJSON = new GamemodeSettings_JSON(data.gamemodeSettings);

        UpdateSerializedJSON();
    }

    /// <summary>
    /// Keeps the string that the network and CreateGamemode see in step with editableJSON; every
    /// setter below ends with this call.
    /// </summary>
    void UpdateSerializedJSON()
    {
        // Serialize the editable JSON.
        serialized_JSON = JsonUtility.ToJson(editableJSON, true);

        // Update the gamemode name.
        NetworkManager.UpdateGamemodeName(editableJSON.GamemodeName);
    }

    /// <summary>
    /// Each setter writes one field and re-serializes at once, so the next stream write or RPC
    /// carries the new value. No range checks happen here.
    /// </summary>
    public void SetTimeLimit(int timeLimit) { editableJSON.Options.TimeLimit = timeLimit; UpdateSerializedJSON(); }
    public void SetFreeForAll(bool state) { editableJSON.Options.IsFreeForAll = state; UpdateSerializedJSON(); }
    public void SetXPointsWins(bool state) { editableJSON.Options.XPartyPointsWins = state; UpdateSerializedJSON(); }
   
    public void SetBabySpawn(bool state) { editableJSON.Options.AllowBabyRespawns = state; UpdateSerializedJSON(); }
    public void SetDaddySpawn(bool state) { editableJSON.Options.AllowDaddyRespawns = state; UpdateSerializedJSON(); }
    public void SetPointsToWin(int points) { editableJSON.Options.pointsToWin = points; UpdateSerializedJSON(); }
    public void SetRespawnTime(int respawnTime) { editableJSON.Options.respawnTime = respawnTime; UpdateSerializedJSON(); }
    public void SetPerks(Perk_ArrowSelection.BuffOption perks) { editableJSON.Options.perks = perks; UpdateSerializedJSON(); }
    public void SetSkinBuffs(Perk_ArrowSelection.BuffOption skins) { editableJSON.Options.skinBuffs = skins; UpdateSerializedJSON(); }
    public void SetCameraMode(CameraMode_ArrowSelection.GamemodeCameraOptions camera) { editableJSON.Options.camera = camera; UpdateSerializedJSON(); }
    /// <summary>
    /// Health values live in BonusGameOptions rather than Options.
    /// </summary>
    public void SetBabyHealth(int health) { editableJSON.BonusGameOptions.BabyHealth = health; UpdateSerializedJSON(); }
    public void SetDaddyHealth(int health) { editableJSON.BonusGameOptions.DaddyHealth = health; UpdateSerializedJSON(); }
    /// <summary>
    /// Runs only on the client that created the room. Outside developer mode it replaces whatever
    /// Awake loaded with the default asset.
    /// </summary>
    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();

        if (!DeveloperMode.IsOn)
        {
            InitializeFromData(defaultGamemode);
        }
    }

    /// <summary>
    /// Map setters edit MapOptions and follow the same re-serialize rule.
    /// </summary>
    public void SetWeather(Weather.WeatherType weather) { editableJSON.MapOptions.weather = weather; UpdateSerializedJSON(); }
    public void SetTimeOfDay(TimeOfDay_Data.TimeOfDay timeOfDay) { editableJSON.MapOptions.timeOfDay = timeOfDay; UpdateSerializedJSON(); }

    /// <summary>
    /// Write and read order must match: path first, then JSON. Reading overwrites editableJSON
    /// wholesale, discarding any local edits.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(networkedDataPath);
            stream.SendNext(serialized_JSON);
        }
        else if (stream.IsReading)
        {
            networkedDataPath = (string)stream.ReceiveNext();

            // Skips Resources.Load when the same asset is already referenced; a path that loads
            // nothing leaves createdSettingsFrom null.
            if (createdSettingsFrom == null || createdSettingsFrom.DataPath != networkedDataPath)
            {
                createdSettingsFrom = Resources.Load<GamemodeSettings_Data>(networkedDataPath);
            }

            serialized_JSON = (string)stream.ReceiveNext();
            // A new object is built on every read, so references taken earlier from ActiveSettings
            // no longer point at the current settings.
            editableJSON = JsonUtility.FromJson<GamemodeSettings_JSON>(serialized_JSON);

            OnNetworkSettingsRecieved?.Invoke();
        }
    }

    /// <summary>
    /// The master client targets the new player alone with the current path and JSON, independent
    /// of the view's stream.
    /// </summary>
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        base.OnPlayerEnteredRoom(newPlayer);

        if(PhotonNetwork.IsMasterClient)
        {
            // The string must match the SyncSettingsToPlayer method name.
            photonView.RPC("SyncSettingsToPlayer", newPlayer, networkedDataPath, serialized_JSON);
        }
    }

    /// <summary>
    /// Performs the same update as the stream read: reload the asset if the path changed, rebuild
    /// editableJSON from the JSON, then raise the event.
    /// </summary>
    [PunRPC]
    public void SyncSettingsToPlayer(string networkDataPath, string serializedJson)
    {
        networkedDataPath = networkDataPath;

        if (createdSettingsFrom == null || createdSettingsFrom.DataPath != networkedDataPath)
        {
            createdSettingsFrom = Resources.Load<GamemodeSettings_Data>(networkedDataPath);
        }

        serialized_JSON = serializedJson;
        editableJSON = JsonUtility.FromJson<GamemodeSettings_JSON>(serialized_JSON);

        OnNetworkSettingsRecieved?.Invoke();
    }
}


/// <summary>
/// Settings template asset. DataPath should be this asset's own Resources path, because receivers
/// load by it and compare against it.
/// </summary>
[CreateAssetMenu(fileName = "Gamemode", menuName = "Scriptables/GamemodeSettings")]
public class GamemodeSettings_Data : ScriptableObject
{
    public GamemodeSettings_JSON gamemodeSettings;

    // Used to dynamically serialize the settings data across the network.
    public string DataPath = "Gamemodes/Classic";
}

/// <summary>
/// Settings container used both inside the asset and as JsonUtility JSON. Its private option
/// objects carry SerializeField so they are written to JSON while staying behind read-only getters.
/// </summary>
[System.Serializable]
public class GamemodeSettings_JSON
{
    /// <summary>
    /// Used by CreateGamemode as the path passed to PhotonNetwork.Instantiate.
    /// </summary>
    public string GamemodePrefabPath = "Resources/Gamemode/Classic";
    public string GamemodeName;

    [TextArea]
    public string GamemodeDescription;
    public string BabyMessage = "Avoid daddy's love!";
    public string DaddyMessage = "Keep your baby alive!";
    public string LoadScreenPrefabName = "Playful";


    /// <summary>
    /// Must be non-null when copied, since the copy constructor reads its Count.
    /// </summary>
    public List<Team> teams;

    [SerializeField]
    private MapRelated mapOptions = new MapRelated();

    [SerializeField]
    private MainOptions options = new MainOptions();

    [SerializeField]
    private BonusOptions bonusOptions = new BonusOptions();

    [SerializeField]
    private MenuSettings menuSettings = new MenuSettings();

    // Getters
    public MapRelated MapOptions { get { return mapOptions; } }
    public MainOptions Options { get { return options; } }
    public BonusOptions BonusGameOptions { get { return bonusOptions; } }
    public MenuSettings MenuSettingsAllowed { get { return menuSettings; } }

    /// <summary>
    /// Copy constructor
    /// </summary>
    public GamemodeSettings_JSON(GamemodeSettings_JSON toCopy)
    {
        // Strings can be shared because they are immutable, while the option objects below are
        // rebuilt, so edits to this copy leave the source's options untouched.
        GamemodePrefabPath = toCopy.GamemodePrefabPath;
        GamemodeName = toCopy.GamemodeName;
        GamemodeDescription = toCopy.GamemodeDescription;
        DaddyMessage = toCopy.DaddyMessage;
        BabyMessage = toCopy.BabyMessage;
        LoadScreenPrefabName = toCopy.LoadScreenPrefabName;

        options = new MainOptions(toCopy.Options);
        bonusOptions = new BonusOptions(toCopy.bonusOptions);
        
        teams = new List<Team>();

        for(int i = 0; i < toCopy.teams.Count; i++)
        {
            teams.Add(new Team(toCopy.teams[i]));
        }

        menuSettings = new MenuSettings(toCopy.menuSettings);
        mapOptions = new MapRelated(toCopy.mapOptions);
    }

    /// <summary>
    /// The copy constructor copies all ten fields one by one; a new field must be added there too,
    /// or copies fall back to its default.
    /// </summary>
    [System.Serializable]
    public class MainOptions
    {
        [Header("(minutes)")]
        public int TimeLimit = 5;
        public Perk_ArrowSelection.BuffOption perks;
        public Perk_ArrowSelection.BuffOption skinBuffs;
        public CameraMode_ArrowSelection.GamemodeCameraOptions camera;

        public bool IsFreeForAll;
        public bool XPartyPointsWins;
        public bool AllowBabyRespawns = true;
        public bool AllowDaddyRespawns = true;
        public int pointsToWin = 1;
        public int respawnTime = 3;

        public MainOptions()
        {

        }
        
        /// <summary>
        /// Copy Constructor
        /// </summary>
        public MainOptions(MainOptions toCopy)
        {
            TimeLimit = toCopy.TimeLimit;
            AllowBabyRespawns = toCopy.AllowBabyRespawns;
            AllowDaddyRespawns = toCopy.AllowDaddyRespawns;
            pointsToWin = toCopy.pointsToWin;
            respawnTime = toCopy.respawnTime;
            perks = toCopy.perks;
            skinBuffs = toCopy.skinBuffs;
            camera = toCopy.camera;
            
            IsFreeForAll = toCopy.IsFreeForAll;
            XPartyPointsWins = toCopy.XPartyPointsWins;
        }
    }

    /// <summary>
    /// Both fields are copied in the copy constructor, which must be extended for any new field.
    /// </summary>
    [System.Serializable]
    public class MapRelated
    {
        public TimeOfDay_Data.TimeOfDay timeOfDay;
        public Weather.WeatherType weather;

        public MapRelated()
        {

        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public MapRelated(MapRelated toCopy)
        {
            timeOfDay = toCopy.timeOfDay;
            weather = toCopy.weather;
        }
    }

    /// <summary>
    /// All four fields are copied in the copy constructor, which must be extended for any new
    /// field.
    /// </summary>
    [System.Serializable]
    public class BonusOptions
    {
        public int BabyHealth = 100;
        public int DaddyHealth = 100;
        public bool CanViewDadHUD;
        public bool CanViewBabyHUD;

        public BonusOptions()
        {

        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public BonusOptions(BonusOptions toCopy)
        {
             BabyHealth = toCopy.BabyHealth;
            DaddyHealth = toCopy.DaddyHealth;
            CanViewBabyHUD = toCopy.CanViewBabyHUD;
            CanViewDadHUD = toCopy.CanViewDadHUD;
        }
    }

    /// <summary>
    /// Its copy constructor copies all seventeen fields by hand, so any new flag or bound must be
    /// added there as well.
    /// </summary>
    [System.Serializable]
    public class MenuSettings
    {
        [Header("These settings describe what a player is allowed to edit in the menu.")]
        public bool AllowTimeLimitEdit = true;

        public bool AllowFreeForAllEdit = false;
        public bool AllowXPointsWinsEdit = false;
        
        public bool AllowBabyRespawnEdit = true;
        public bool AllowDaddyRespawnEdit = true;
        public bool AllowPointsToWinEdit = true;
        public bool AllowRespawnTimeEdit = true;
        public bool AllowBabyHealthEdit = true;
        public bool AllowDaddyHealthEdit = true;
        public bool AllowPerkSettingsEdit = true;
        public bool AllowSkinBuffsEdit = true;
        public bool AllowCameraSettingsEdit = true;
        public bool AllowTimeOfDayEdit = true;

        /// <summary>
        /// Step and bounds for the points-to-win control, copied together with its title.
        /// </summary>
        public int pointsToWinIncrementAmount = 1;
        public int MinPoints = 1;
        public int MaxPoints = 99;
        public string PointsToWin_title = "Points to Win";

        public MenuSettings()
        {

        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public MenuSettings(MenuSettings toCopy)
        {
            AllowTimeLimitEdit = toCopy.AllowTimeLimitEdit;
            AllowBabyRespawnEdit = toCopy.AllowBabyRespawnEdit;
            AllowDaddyRespawnEdit = toCopy.AllowDaddyRespawnEdit;
            AllowPointsToWinEdit = toCopy.AllowPointsToWinEdit;
            AllowRespawnTimeEdit = toCopy.AllowRespawnTimeEdit;
            AllowBabyHealthEdit = toCopy.AllowBabyHealthEdit;
            AllowDaddyHealthEdit = toCopy.AllowDaddyHealthEdit;
            AllowPerkSettingsEdit = toCopy.AllowPerkSettingsEdit;
            AllowSkinBuffsEdit = toCopy.AllowSkinBuffsEdit;
            AllowCameraSettingsEdit = toCopy.AllowCameraSettingsEdit;
            AllowTimeOfDayEdit = toCopy.AllowTimeOfDayEdit;
            AllowFreeForAllEdit = toCopy.AllowFreeForAllEdit;
            AllowXPointsWinsEdit = toCopy.AllowXPointsWinsEdit;
            pointsToWinIncrementAmount = toCopy.pointsToWinIncrementAmount;
            MinPoints = toCopy.MinPoints;
            MaxPoints = toCopy.MaxPoints;
            PointsToWin_title = toCopy.PointsToWin_title;
        }
    }
}
