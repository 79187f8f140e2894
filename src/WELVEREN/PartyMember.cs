using UnityEngine;
using Rewired;
using Photon.Pun;
using System.IO;
using System;
using Homebrew;
namespace WELVEREN
{
    /// <summary>
    /// One local player: identity, Rewired input, privilege flags and save data. Platform
    /// subclasses override the online ID, invites and where saves are read and written.
    /// </summary>
    public class PartyMember : MonoBehaviour
    {
        public enum Authentaction
        {
            None,
            Authenticating,
            Authenticated,
            Failed
        }

        public enum Priviledge
        {
            Allowed,
            Pending,
            Disallowed,
        }

        public enum Save
        {
            None,
            Loading,
            Saving
        }

        /// <summary>
        /// Local saves go in this folder under Application.persistentDataPath, one file per save id
        /// with a ".txt" extension.
        /// </summary>
        public const string directoryName = "Saves";
        public const string systemSave = "SystemSave.txt";

        // -------------------- INSPECTOR FIELDS -------------------- \\
        [SerializeField, Foldout("Debug")]
        Character activeCharacter;

        // -------------------- ALL OTHERS -------------------- \\
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_onlineMultiplayer;
        [SerializeField, Foldout("Authentication")]
        private Authentaction p_authentication;
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_crossPlatformPriviledge;
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_communicateWithOthers;
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_communicateCrossPlatform;
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_chatCrossPlatform;
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_viewUGC;
        [SerializeField, Foldout("Priviledges")]
        private Priviledge p_socialNetworkSharing;
        [SerializeField, Foldout("Game Save")]
        private Save p_saveState;
        [SerializeField, Foldout("Game Save")]
        private bool load_attempted;

        /// <summary>
        /// Raised with this member when its customization changes; subscribers must handle the
        /// member passed in.
        /// </summary>
        public PartyMemberFunction onCustomizationUpdated;

        // -------------------- ALL PROPERTIES -------------------- \\
        #region PROPERTIES
        public Character ActiveCharacter
        {
            get
            {
                return activeCharacter;
            }
            set
            {
                activeCharacter = value;
            }
        }

        /// <summary>
        /// Retrieves online connection from online service.
        /// </summary>
        public Priviledge MultiplayerPriviledge
        {
            get
            {
                return p_onlineMultiplayer;
            }
            protected set
            {
                p_onlineMultiplayer = value;
            }
        }

        /// <summary>
        /// Retrieves the local users authentication status with the online service.
        /// </summary>
        public Authentaction AuthenticationStatus
        {
            get
            {
                return p_authentication;
            }
            set
            {
                p_authentication = value;
            }
        }

        /// <summary>
        /// Determines if a local use can cross play.
        /// </summary>
        public Priviledge CrossPlatformPriviledge
        {
            get
            {
                return p_crossPlatformPriviledge;
            }
            protected set
            {
                p_crossPlatformPriviledge = value;
            }
        }

        public Priviledge CommuncateWithOthersPriviledge
        {
            get
            {
                return p_communicateWithOthers;
            }
            protected set
            {
                p_communicateWithOthers = value;
            }
        }

        /// <summary>
        /// Determines if a local _usre can participate in VOIP.
        /// </summary>
        public Priviledge CommunicateCrossPlatformPriviledge
        {
            get
            {
                return p_communicateCrossPlatform;
            }
            protected set
            {
                p_communicateCrossPlatform = value;
            }
        }

        /// <summary>
        /// Determines if a local user can use the built in chat.
        /// </summary>
        public Priviledge ChatCrossPlatformPriviledge
        {
            get
            {
                return p_chatCrossPlatform;
            }
            protected set
            {
                p_chatCrossPlatform = value;
            }
        }

        /// <summary>
        /// Determines if a local user can see who has authored shared content.
        /// </summary>
        public Priviledge ViewUGCPriviledge
        {
            get
            {
                return p_viewUGC;
            }
            protected set
            {
                p_viewUGC = value;
            }
        }

        /// <summary>
        /// Determines if a local user can save sharable content.
        /// </summary>
        public Priviledge SocialNetworkSharing
        {
            get
            {
                return p_socialNetworkSharing;
            }
            protected set
            {
                p_socialNetworkSharing = value;
            }
        }

        /// <summary>
        /// Retrieves the current save state of the current Local user in game.
        /// </summary>
        public Save SaveState
        {
            get
            {
                return p_saveState;
            }
            protected set
            {
                p_saveState = value;
            }
        }

        /// <summary>
        /// Retrieves the currently loaded game.
        /// </summary>
        public GameSaveData GameSaveData
        {
            get
            {
                return gameSave;
            }
            protected set
            {
                gameSave = value;
            }
        }

        /// <summary>
        /// The Id of the local user given by the party manager when user has been added to a local party.
        /// </summary>
        public int GameId
        {
            get
            {
                return gameId;
            }
        }

        /// <summary>
        /// Retrieves the ID number used to identify the save file.
        /// </summary>
        public string SaveId
        {
            get
            {
                return saveId;
            }
        }

        /// <summary>
        /// Retrieves the players online ID from an online service.
        /// </summary>
        public string OnlineID
        {
            get
            {
                return onlineId;
            }
            protected set
            {
                onlineId = value;
            }
        }

        /// <summary>
        /// Retrives the 'username' retrieved from a saved game in game.
        /// </summary>
        public string WELVEREN_Name
        {
            get
            {
                return p_welverenName;
            }
            protected set
            {
                // Renaming the GameObject keeps the hierarchy readable with several local players
                // present.
                gameObject.name = value;
                p_welverenName = value;
            }
        }

        /// <summary>
        /// Retrieves the Id used to identify the controller attached to this Player;party member.
        /// </summary>
        public int RewiredId
        {
            get
            {
                return rewiredId;
            }
        }

        public PlayerColors_Data Colors {
            get {
                return p_color_data;
            }
        }

        #endregion
        // -------------------- MONOBEHAVIOURS -------------------- \\
        #region INSPECTOR_PRIVATE_PROPERTIES
        [SerializeField, Foldout("Debug")]
        private GameSaveData gameSave = new GameSaveData();
        [SerializeField, Foldout("Debug")]
        protected int gameId = -1;    // The id of the local user.
        [SerializeField, Foldout("Debug")]
        protected int rewiredId = -1;
        #endregion
        // protected / private vars.
        [SerializeField]
        private string onlineId = "-1";    // The local users online Id.
        [SerializeField]
        private string p_welverenName;      // The name by which this user will be known by in game.
        // -------------------- PRIVATE VARIABLES -------------------- \\
        [SerializeField, Foldout("Debug")]
        private string saveId;              // The ID by which the system will use to save preferences about this user on this computer.
        // Default 'username' a the representation of the local user's system.
        private string originalName;

        // -------------------- PUBLIC VARIABLES -------------------- \\
        public PartyMemberMenuControls MenuControls;
        // -------------------- PROTECTED VARIABLES -------------------- \\
        protected UnityEngine.Sprite icon;
        protected Player player;    // The local Rewired player.
        [SerializeField, Foldout("Debug")]
        private PlayerColors_Data p_color_data;
        // -------------------- PRIVATE METHODS -------------------- \\
        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Authenticate runs before LoadSave, so a subclass can see the auth status while loading.
        /// Initialize must already have set saveId, because LoadSave builds the file name from it.
        /// </summary>
        protected virtual void Start()
        {
            Authenticate();
            LoadSave();
        }

        // -------------------- PUBLIC METHODS -------------------- \\

        /// <summary>
        /// Initialize the name and id's given the id. Uses a user's saved preferences before defaulting to OS settings.
        /// </summary>
        /// <param name="gameId">The id by which this user will be known as.</param>
        public virtual void Initialize(int gameId, Player player)
        {
            // SetGameId comes before SetDefaults because the default name and online ID depend on
            // gameId.
            SetGameId(gameId);
            SetDefaults();
            NetworkPlayers.SetPartyMemberName(WELVEREN_Name, gameId); // Pass the default name to the networking system.
            this.player = player;
            // The input player is stored before anything reads controls, because GetControllerType
            // and UsingController dereference it.
            rewiredId = player.id;
        }

        /// <summary>
        /// Checks against authentication server to ensure this user is allowed to play the game.
        /// </summary>
        public virtual void Authenticate()
        {
            // This base version approves every user at once; platform subclasses may replace it
            // with a real check.
            AuthenticationStatus = Authentaction.Authenticated;
        }

        /// <summary>
        /// The online ID, save ID and name may later be replaced by platform values through
        /// SetOnlineID, SetSaveID and SetDefaultName.
        /// </summary>
        protected void SetDefaults()
        {
            // Set the default Online ID.
            SetOnlineID(SystemOnlineID());

            // Set the default Save ID.
            saveId = onlineId;

            // Default WELVEREN name for this user.
            originalName = WELVEREN_Name = "Player" + (gameId > 0 ? " " + gameId.ToString() : string.Empty);
        }

        /// <summary>
        /// Override and update clould storage.
        /// </summary>
        public virtual void SetOnlineID(string OnlineID)
        {
            onlineId = OnlineID;
            // NetworkPlayers is told as well, so other systems see the new ID under this game id.
            NetworkPlayers.SetGamertag(GameId, onlineId);
        }

        /// <summary>
        /// Overrides the default save id for this user. Typically used by cloud sharing of data.
        /// </summary>
        /// <param name="SaveId">The ID by which this user can find saved data.</param>
        public void SetSaveID(string SaveId)
        {
            saveId = SaveId;
        }

        /// <summary>
        /// Can be used to open a dialogue from a third party interface to allow local _usr to invite other players to a online game.
        /// </summary>
        public virtual void OpenInviteDialogue()
        {

        }

        /// <summary>
        /// Defaults to a random id kept in the player prefs.
        /// </summary>
        protected virtual string SystemOnlineID()
        {
            // The GUID is created once and saved in PlayerPrefs, so later sessions on this machine
            // reuse the same id.
            string id = PlayerPrefs.GetString("NONAUTHPLAYER", System.Guid.NewGuid().ToString());
            PlayerPrefs.SetString("NONAUTHPLAYER", id);
            if (GameId == 0)
            {
                // Player 0 gets the prefixed id. Any other player gets player 0's id plus its own
                // game id, for example "<id0>2". This relies on PartyMembers[0] already existing
                // and being set up.
                return "STANDALONE" + id;
            }

            return PartyManager.instance.PartyMembers[0].OnlineID + GameId.ToString();
        }

        public void SetGameId(int gameId)
        {
            // The stored customization, stats and skins are only sent out when the member already
            // had a game id. They are sent under the new id so the networked data follows the
            // member.
            if (this.gameId != -1)
            {
                NetworkPlayers.SetPlayerPerkIds(gameId, gameSave.CustomizationSave.babyPerkOne, gameSave.CustomizationSave.babyPerkTwo, gameSave.CustomizationSave.daddyPerkOne, gameSave.CustomizationSave.daddyPerkTwo);
                NetworkPlayers.SetPlayerSpecs(gameId, gameSave.CustomizationSave.babySpec, gameSave.CustomizationSave.daddySpec);
                NetworkPlayers.SetPlayerWins(gameId, gameSave.profileSave.GetStatValue(ProfileSave.StatId.Baby_Wins), gameSave.profileSave.GetStatValue(ProfileSave.StatId.Daddy_Wins));
                NetworkPlayers.SetPlayerSkins(gameId, gameSave.CustomizationSave.babySkinName,gameSave.CustomizationSave.babyHatName,gameSave.CustomizationSave.babyGlassesName,gameSave.CustomizationSave.dadSkinName,gameSave.CustomizationSave.dadHatName,gameSave.CustomizationSave.dadGlassesName);
                NetworkPlayers.SetSkinColors(gameId, gameSave.CustomizationSave.babySkinColor, gameSave.CustomizationSave.daddySkinColor);
            }

            this.gameId = gameId;
            // The color asset path is keyed by the game id, so one asset must exist for each
            // possible id.
            p_color_data = Resources.Load<PlayerColors_Data>("Party/Colors/" + gameId.ToString());
            NetworkPlayers.SetPartyMemberName(WELVEREN_Name, gameId); // Pass to the networking system.
            NetworkPlayers.SetGamertag(gameId, onlineId);   // Update to NetworkPlayers
        }

        public int LocalId
        {
            get
            {
                return gameId;
            }
        }
        public int GetGameId()
        {
            return gameId;
        }

        public Player RewiredPlayer {
            get {
                return player;
            }
        }
        public Player GetPlayer()
        {
            return player;
        }

        public string GetSaveFileName()
        {
            return saveId;
        }

        public int GetPlayerLevel()
        {
            return 1;
        }

        public ControllerType GetControllerType()
        {

            Controller controller = player.controllers.GetLastActiveController();
            // With no active controller this reports Keyboard, so menus fall back to keyboard
            // prompts.
            return controller == null ? ControllerType.Keyboard : controller.type;
        }

        public bool UsingController()
        {
            Controller controller = player.controllers.GetLastActiveController();
            // Only a joystick counts as a controller here; keyboard, mouse and custom controllers
            // return false.
            return controller == null ? false : controller.type == ControllerType.Joystick;
        }

        /// <summary>
        /// Set the persistent display name.
        /// </summary>
        public void SetDefaultName(string displayName)
        {
            // This also changes originalName, so ResetDisplayName returns to this name rather than
            // the "Player N" default.
            originalName = WELVEREN_Name = displayName;
        }
        public void SetWELVERENName(string displayName)
        {
            // This is temporary: ResetDisplayName restores originalName.
            WELVEREN_Name = displayName;
        }

        public void ResetDisplayName()
        {
            WELVEREN_Name = originalName;
        }

        // -------------------- FILE METHODS -------------------- \\
        void LoadSave()
        {
            // A subclass may load asynchronously and return an empty save here, then replace it in
            // its completion handler.
            GameSaveData data = LoadSavedGame();
            gameSave = data;
            load_attempted = true;
            // Listeners are notified even when the data is a freshly created empty save.
            data.OnUpdated(this);
        }

        protected virtual GameSaveData LoadSavedGame()
        {
            // Initialize the local paths.
            string datapath = Application.persistentDataPath;
            string directory_path = datapath + System.IO.Path.DirectorySeparatorChar + PartyMember.directoryName;

            if (!Directory.Exists(directory_path))
                Directory.CreateDirectory(directory_path);

            string fullPath = directory_path + System.IO.Path.DirectorySeparatorChar + saveId + ".txt";

            SaveState = PartyMember.Save.Loading;
            // A missing file is not an error. The player starts with a new empty save and no
            // prompt is shown.
            if (!File.Exists(fullPath))
            {
                SaveState = PartyMember.Save.None;
                return new GameSaveData();
            }

            StreamReader reader = new StreamReader(fullPath);
            string loaded_json = string.Empty;
            string peak = string.Empty;
            // Reading stops at the first empty line, so any JSON after a blank line is ignored.
            while (!string.IsNullOrEmpty(peak = reader.ReadLine()))
            {
                loaded_json += peak;
            }

            GameSaveData data = null;
            try
            {
                data = JsonUtility.FromJson<GameSaveData>(loaded_json);
            }
            catch
            {
                data = new GameSaveData();
                Prompt.DisplayPrompt("File not found", "Save file was not found. If you think this is incorrect, please contact support.", "Ok", string.Empty);

            }

            // FromJson can return null, for example on empty text, and that is handled the same
            // way as a parse failure.
            if (data == null)
            {
                data = new GameSaveData();
                Prompt.DisplayPrompt("File not found", "Save file was not found. If you think this is incorrect, please contact support.", "Ok", string.Empty);

            }

            reader.Close();

            SaveState = PartyMember.Save.None;
            return data;
        }

        // -------------------- WRITE METHOD -------------------- \\
        public void SaveGame()
        {
            // Initialize the local paths.
            string datapath = Application.persistentDataPath;
            // The folder and name must match what LoadSavedGame reads.
            string directory_path = datapath + Path.DirectorySeparatorChar + PartyMember.directoryName;
            string fullPath = directory_path + Path.DirectorySeparatorChar + saveId + ".txt";
            SaveGame(fullPath);
            if (GameId == 0)
                GameSaver.instance.CacheSave(JsonUtility.ToJson(GameSaveData, true));
        }

        protected virtual void SaveGame(string fullPath)
        {
            // Initialize the local paths.
            string datapath = Application.persistentDataPath;
            string directory_path = datapath + System.IO.Path.DirectorySeparatorChar + PartyMember.directoryName;

            if (!Directory.Exists(directory_path))
                Directory.CreateDirectory(directory_path);

            StreamWriter writer = new StreamWriter(fullPath);
            GameSaveData data = GameSaveData;
            string save_json = JsonUtility.ToJson(data, true);
            writer.WriteLine(save_json);
            writer.Close();

            // This runs after the write, so listeners see the data as saved.
            data.OnUpdated(this);
        }

        public delegate void PartyMemberFunction(PartyMember partyMember);
    }
}
