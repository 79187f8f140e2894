/*
 * Keeps one persistent object that takes the local party from authentication to a Photon
 * connection, then into SQL lobbies and rooms, and tracks each step in status fields. Connecting
 * starts with party authentication, which Update polls before it calls ConnectToPhoton.
 * Disconnects and room leaves record a reason first (disconnectType, leaveType), and the Photon
 * callbacks OnDisconnected and OnConnectedToMaster read that reason to decide what comes next:
 * reconnecting to a new region, going offline into a local room, joining an invited room,
 * searching by room code or rejoining a lobby. While in a room, the master client keeps the room's
 * player, baby and dad counts, the expected-user slots reserved for split-screen players, the open
 * or closed state and team assignment up to date through shared room and player custom properties.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using Photon.Pun;
using Photon.Realtime;
using System;
using Steamworks;
using System.Text;
using UnityEngine.Events;
using XboxOneCommon;
using TMPro;
using Homebrew;

namespace WELVEREN
{
    /// <summary>
    /// Each client runs this as a singleton that survives scene loads. Photon calls its overrides,
    /// and its RPC methods are sent through phoView or photonView.
    /// </summary>
    public class NetworkManager : MonoBehaviourPunCallbacks, IPunObservable
    {
        /// <summary>
        /// Prefix put on the names of cross-platform custom rooms, so an invite can tell from the
        /// room id alone whether the room is cross-platform.
        /// </summary>
        private const string CP_PREFIX = "CP_";

        /// <summary>
        /// Short keys for room custom properties. Only the keys listed in a room's
        /// CustomPropertiesForLobby can be read in the lobby, and only those can be used in SQL
        /// lobby filters such as the room-code search.
        /// </summary>
        public static class RoomProperties
        {
            //Room Names
            public static string NAME = "N";

            //Whichever room this is: Game, Custom, Matchmaking
            public static string TYPE = "t";

            //Current Dads in Room
            public static string DADCOUNT = "D";

            //Current Babies in Room
            public static string BABYCOUNT = "B";

            //Current Players in the room (not including the expected players)
            public static string REALCOUNT = "R";

            //Session ID from xbox multiplayer tool to notify friends in console
            public static string XBOXGAMESESSION = "XGS";

            //Is this a cross play game?
            public static string CROSSPLATFORM = "+";

            //Room Code unique to each room
            public static string ROOMCODE = "C1";

            //MultiplayerGamemode
            public static string GAMEMODE_NAME = "GMN";

            //Has Password.. but will be converted to a 0 or 1 due to string size limits on lobby filters
            public static string HASPASSCODE = "C0";
        }

        /// <summary>
        /// Called with the room type when this client creates, joins or leaves a room.
        /// </summary>
        public delegate void RoomTypeDelegate(RoomType type);
        public RoomTypeDelegate WELVERENOnCreatedRoom;
        public RoomTypeDelegate WELVERENOnJoinedRoom;
        public RoomTypeDelegate WELVERENOnLeftRoom;

        /// <summary>
        /// Raised by the Status setter on each assignment. Code that writes p_connectingStatus
        /// directly does not raise it.
        /// </summary>
        public delegate void ConnectionStatusChange(ConnectingStatus status);
        public ConnectionStatusChange ConnectionStatusChanged;
        /// <summary>
        /// Stored at the end of OnDisconnected and exposed through LastDisconnectCause.
        /// </summary>
        private DisconnectCause p_lastDisconnectCause;

        [Foldout("Debug")][SerializeField] private ConnectingStatus p_connectingStatus;
        /// <summary>
        /// Reason for the next disconnect. OnDisconnected reads it to choose a follow-up action,
        /// such as a region change, going offline or accepting an invite, and then resets it to
        /// None.
        /// </summary>
        [Foldout("Debug")][SerializeField] private DisconnectType disconnectType;
        private DisconnectType lastWELVERENDisconnectCause;
        /// <summary>
        /// Moves from Joining to InLobby in OnJoinedLobby and back to None in OnLeftLobby.
        /// </summary>
        [Foldout("Debug")][SerializeField] private LobbyStatus lobbyStatus;
        /// <summary>
        /// Lobby kind that is wanted or current. OnConnectedToMaster rejoins it after a leave of
        /// type JoiningLobby, and OnJoinedLobby checks it for Custom.
        /// </summary>
        [SerializeField][Foldout("Debug")] private WELVERENLobby currentLobby;
        /// <summary>
        /// Set to Creating, Joining or Leaving before the matching Photon call, and to InRoom or
        /// None by the callbacks. HandleRoomOpenState and JoinRoomCode depend on the InRoom value.
        /// </summary>
        [Foldout("Debug")][SerializeField] public RoomStatus roomStatus;
        /// <summary>
        /// JoiningViaCode sends OnConnectedToMaster and OnJoinRandomFailed into the room-code
        /// search path. It is reset on a successful join or a final failure.
        /// </summary>
        [Foldout("Debug")][SerializeField] private JoinStatus joinStatus;
        /// <summary>
        /// Reason for the current room leave. OnConnectedToMaster reads it to choose a lobby to
        /// join, then resets it to None.
        /// </summary>
        [SerializeField][Foldout("Debug")] private LeaveType leaveType;
        [SerializeField][Foldout("Matchmaking")] private MatchmakingRules selectedRules;
        /// <summary>
        /// Placeholder user ids for this party's extra local players, built by PartyUpdated. They
        /// are passed on every create and join so the room keeps slots for them. The value is null
        /// when the party has one member.
        /// </summary>
        [SerializeField][Foldout("Debug")] private string[] partyExpectedUsers;
        /// <summary>
        /// Names muted locally. MutePlayer and UnmutePlayer keep each name in the list at most
        /// once.
        /// </summary>
        [SerializeField][Foldout("Debug")] private List<string> mutedPlayers = new List<string>();

        //Holds all reserved slots for splitsreen players
        [SerializeField][Foldout("Room Properties Debug")] private string[] reservedSplitscreenSlots;
        [SerializeField][Foldout("Room Properties Debug")] private int currentDaddies;
        [SerializeField][Foldout("Room Properties Debug")] private int currentBabies;
        //Real count.
        [SerializeField][Foldout("Room Properties Debug")] private int realCount;
        [SerializeField][Foldout("Room Properties Debug")] private RoomType debugRoomType;
        [SerializeField][Foldout("Room Properties Debug")] private bool roomIsOpen;

        public string version = "Development";
        private string roomCodeToJoin;
        private string customGameName;
        /// <summary>
        /// Code shown to players. It is filled from the ROOMCODE room property on join and on
        /// property updates, or set directly when the master toggles a new code on.
        /// </summary>
        private string currentRoomCode = string.Empty;

        public static NetworkManager instance;

        /// <summary>
        /// Set when the room is created or a player leaves. The room checks on a timer work
        /// independently of this flag.
        /// </summary>
        [SerializeField][Foldout("Debug")] public bool evaluateReservedSlotsPending;
        /// <summary>
        /// Synced from the view owner to the other clients in OnPhotonSerializeView while in a
        /// custom room, and flipped by ToggleRoomCodeOn.
        /// </summary>
        private bool roomCodeIsActive = false;
        /// <summary>
        /// Counts seconds while the room is open, so expected users are re-evaluated every 3
        /// seconds. It is reset to 0 whenever a player enters or leaves, or the room is created.
        /// </summary>
        private float evaluationTimer;

        private float startMatchmakingTimer = 30f;
        public Item_Data masterItemList;
        private string recentFriendId = string.Empty;
        /// <summary>
        /// Photon room id from an accepted invite. OnConnectedToMaster joins it once the reconnect
        /// finishes.
        /// </summary>
        private string invitedRoomId = string.Empty;
        public PhotonView phoView;
        /// <summary>
        /// Room type saved on join, so WELVERENOnLeftRoom can report the type after the room is
        /// gone.
        /// </summary>
        private RoomType lastRoomType;
        /// <summary>
        /// Lobby name for the next room-code search. An empty value makes SearchForRoomCode use the
        /// current lobby, and OnJoinRandomFailed switches it between the platform-prefixed and the
        /// shared custom lobby.
        /// </summary>
        private string toSearch;

        string regionCode = "us";

        [SerializeField][Foldout("Debug")] private InviteState p_joiningInviteState;
        public string LastDisconnectCause_string;
        private const string SPLITSCREEN = "SPLITSCREEN";
        public DisconnectCause LastDisconnectCause { get { return p_lastDisconnectCause; } }
        /// <summary>
        /// Assigning through this property also raises ConnectionStatusChanged with the new value.
        /// </summary>
        public ConnectingStatus Status
        {
            get
            {
                return p_connectingStatus;
            }
            set
            {
                p_connectingStatus = value;
                ConnectionStatusChanged?.Invoke(value);
            }
        }
        public DisconnectType LastWELVERENDisconnectCause { get { return disconnectType; } }
        public Platform platform { get; private set; }
        public LeaveType LastLeaveType { get { return leaveType; } }
        /// <summary>
        /// Returns None before Awake has set the singleton.
        /// </summary>
        public static WELVERENLobby CurrentLobbyType
        {
            get
            {
                if (instance == null)
                    return WELVERENLobby.None;
                else
                    return instance.currentLobby;
            }
        }
        /// <summary>
        /// Reads the TYPE property without checking for null, so it expects that property to be
        /// set. GetCurrentRoomType does the same lookup with a null check.
        /// </summary>
        public static RoomType CurrentRoomType
        {
            get
            {
                if(instance == null)
                {
                    return RoomType.None;
                }
                if(PhotonNetwork.InRoom == false)
                {
                    return RoomType.None;
                }
                return (RoomType)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.TYPE];
            }
        }
        /// <summary>Updates the gamemode of the room, allowing a new game mode name to be shown in menus/in joining rooms. Do not use this more than once.</summary>
        public static void UpdateGamemodeName(string gamemode)
        {
            if(PhotonNetwork.InRoom == false)
            {
                return;
            }

            Photon.Realtime.Room room = PhotonNetwork.CurrentRoom;

            ExitGames.Client.Photon.Hashtable roomprops = new ExitGames.Client.Photon.Hashtable();
            roomprops.Add(RoomProperties.GAMEMODE_NAME, gamemode);

            room.SetCustomProperties(roomprops);
        }

        /// <summary>Whether the party plays cross platform</summary>
        public bool CROSS_PLATFORM
        {
            get;
            private set;
        }

        /// <summary>This will tell you if we're offline mode or not connected.</summary>
        public bool Offline
        {
            get
            {
                if (p_connectingStatus == ConnectingStatus.OfflineMode || p_connectingStatus == ConnectingStatus.Not_Connected || p_connectingStatus == ConnectingStatus.None)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The first instance becomes the singleton and persists across scenes. Any later copy, for
        /// example from reloading the scene that holds it, is destroyed at once, so the party
        /// events are subscribed only once.
        /// </summary>
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Sets up the local player's Photon properties and the platform before any
                // connection is made.
                InitializeAllPlayerProperties();
                DontDestroyOnLoad(gameObject);

                PartyManager.onPlayerAdded += PartyUpdated;
                PartyManager.onPlayerRemoved += PartyUpdated;
            }
            else
                DestroyImmediate(gameObject);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            GameManager.onQuitGame += QuitGame;
            WELVERENInvite.OnAcceptedInvite += OnAcceptedInvite;
        }
        public override void OnDisable()
        {
            base.OnDisable();
            GameManager.onQuitGame -= QuitGame;
            WELVERENInvite.OnAcceptedInvite -= OnAcceptedInvite;
        }
        /// <summary>
        /// Starts the invite flow: Disconnect leads to OnDisconnected, which reconnects for the
        /// invite because of AcceptingInvite, and OnConnectedToMaster then joins invitedRoomId.
        /// </summary>
        private void OnAcceptedInvite(string PhotonRoomId)
        {
            invitedRoomId = PhotonRoomId;
            disconnectType = DisconnectType.AcceptingInvite;
            JoiningInviteState = InviteState.ConnectingToPhoton;
            PhotonNetwork.Disconnect();
        }
        private void OnDestroy()
        {
            PartyManager.onPlayerAdded -= PartyUpdated;
            PartyManager.onPlayerRemoved -= PartyUpdated;
        }

        /// <summary>
        /// Both the sending and the receiving side exchange the flag only in custom rooms. This
        /// keeps the write and the read matched, since in other room types neither side touches the
        /// stream.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if(GetCurrentRoomType() == RoomType.Custom)
            {
                if (stream.IsWriting)
                {
                    stream.SendNext(roomCodeIsActive);
                }
                else if (stream.IsReading)
                {
                    roomCodeIsActive = (bool)stream.ReceiveNext();
                }
            }
        }

        /// <summary>
        /// Runs only from the idle states None, Not_Connected or OfflineMode, so repeated calls
        /// during a connect are ignored. It writes the field directly to Authenticating, without
        /// raising ConnectionStatusChanged, and leaves the rest to Update.
        /// </summary>
        public static void ConnectToWELVEREN()
        {
            if (instance == null)
            {
                Debug.LogError("NetworkManager is null.");
                return;
            }
            if (instance.p_connectingStatus != ConnectingStatus.None && instance.p_connectingStatus != ConnectingStatus.Not_Connected && instance.p_connectingStatus != ConnectingStatus.OfflineMode)
            {
                return;
            }
            PartyManager.instance.AuthenticateParty();
            instance.p_connectingStatus = ConnectingStatus.Authenticating;
        }
        /// <summary>
        /// Polls authentication, refreshes the cross-play flag, and while in a room manages the
        /// open state, mirrors room properties into the debug fields and re-evaluates expected
        /// users on a timer.
        /// </summary>
        private void Update()
        {
            //Waiting for authentication to complete
            if (p_connectingStatus == ConnectingStatus.Authenticating)
            {
                //Yey we are finished
                if (PartyManager.AuthenticationStatus == PartyMember.Authentaction.Authenticated)
                {
                    // ConnectToPhoton moves Status to Connecting, or keeps ChangingRegion, so this
                    // branch does not run again on the next frame.
                    ConnectToPhoton();
                }
            }

            //Make sure the party supports it :)
            CROSS_PLATFORM = PartyManager.PartySize > 0 && PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.crossPlayEnabled && PartyManager.CanPlayCrossplatform;

            if(PhotonNetwork.CurrentRoom != null)
            {
                //Open or close the room depending on its state
                HandleRoomOpenState();

                //Update debug info if needed.
                reservedSplitscreenSlots = PhotonNetwork.CurrentRoom.ExpectedUsers;
                // These casts unbox the count properties and need them to be set. UpdateRoomCounts
                // writes them, and room creation sets some of them.
                currentBabies = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.BABYCOUNT];
                currentDaddies = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.DADCOUNT];
                realCount = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.REALCOUNT];
                roomIsOpen = PhotonNetwork.CurrentRoom.IsOpen;
                debugRoomType = GetCurrentRoomType();

                // Only open rooms re-check expected users every 3 seconds. For example, after 3.01
                // s of frames the check runs and the timer goes back to 0.
                if (PhotonNetwork.CurrentRoom.IsOpen == true)
                {
                    evaluationTimer += Time.deltaTime;
                    if (evaluationTimer >= 3)
                    {
                        EvaluateExpectedUsers(true);
                        evaluationTimer = 0;
                    }
                }
            }
        }
        /// <summary>Handles the room open state, this should be called reguarly whenever in a room</summary>
        private void HandleRoomOpenState()
        {
            if(roomStatus != RoomStatus.InRoom)
            {
                return;
            }
            if(PhotonNetwork.IsMasterClient == true)
            {
                if(GameManager.instance.State == GameManager.GameState.Menus)
                {
                    if(Matchmaking_Menu.MatchmakingState == Matchmaking_Menu.Matchmaking.Starting || Matchmaking_Menu.MatchmakingState == Matchmaking_Menu.Matchmaking.Complete)
                    {
                        PhotonNetwork.CurrentRoom.IsOpen = false;
                    }
                    else
                    {
                        // Stays open only while there is a free slot, no lobby countdown is
                        // running and the lobby is unlocked. For example, a realCount of 4 with
                        // MaxPlayers 4 closes the room.
                        PhotonNetwork.CurrentRoom.IsOpen = realCount < PhotonNetwork.CurrentRoom.MaxPlayers && WELVEREN.WELVERENLobby.CountdownState == WELVEREN.WELVERENLobby.Countdown.None && !WELVEREN.WELVERENLobby.Locked;
                    }
                }
                else if(GameManager.instance.State != GameManager.GameState.Menus)
                {
                    if(PhotonNetwork.CurrentRoom.IsOpen == true)
                    {
                        PhotonNetwork.CurrentRoom.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reserves slots for the newcomer's split-screen players before the size check, so
        /// RealRoomCount includes them.
        /// </summary>
        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            base.OnPlayerEnteredRoom(newPlayer);
            EvaluateExpectedUsers(false);
            
            evaluationTimer = 0;

            //Kick people if this room is too full
            if (RealRoomCount() > PhotonNetwork.CurrentRoom.MaxPlayers && PhotonNetwork.IsMasterClient)
            {
                phoView.RPC("Kick", newPlayer);
            }

            // In custom rooms the newcomer's local players get teams at once, balanced against the
            // current dad and baby counts.
            if(GetCurrentRoomType() == RoomType.Custom)
            {
                AssignCustomTeamsOnJoin(newPlayer);
            }
        }
        /// <summary>
        /// Shrinks the reserved split-screen slots to match the players still present and restarts
        /// the evaluation timer.
        /// </summary>
        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            base.OnPlayerLeftRoom(otherPlayer);
            EvaluateExpectedUsers(false);
            evaluateReservedSlotsPending = true;
            evaluationTimer = 0;
        }
        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();

            JoiningInviteState = InviteState.None;

            // Warns only code joiners whose party has cross-play off but who entered a room
            // flagged cross-platform. Invite joins are asked before joining, in
            // OnConnectedToMaster.
            if(joinStatus == JoinStatus.JoiningViaCode)
            {
                if (PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.CROSSPLATFORM] != null && CROSS_PLATFORM == false && (bool)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.CROSSPLATFORM] == true)
                {
                    Prompt.DisplayPrompt("Prompt", "WARNING: The room you have joined is a cross-platform game.", "Ok Daddy", string.Empty, null, null);
                }
            }

            // Saved so WELVERENOnLeftRoom can still report the type after the room is gone.
            lastRoomType =  (RoomType)((int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.TYPE]);
            joinStatus = JoinStatus.None;
            roomStatus = RoomStatus.InRoom;

            //Update all room counts
            UpdateRoomCounts();
            
            // Only custom rooms take their code from the property on join. Code changes made later
            // reach this client through OnRoomPropertiesUpdate.
            if(PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.ROOMCODE] != null && lastRoomType == RoomType.Custom)
            {
                currentRoomCode = (string)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.ROOMCODE];
            }

            WELVERENOnJoinedRoom?.Invoke(lastRoomType);
        }

        /// <summary>
        /// Passes the party's expected users, so the room reserves slots for this client's
        /// split-screen players.
        /// </summary>
        private void JoinRoom(string roomName)
        {
            roomStatus = RoomStatus.Joining;
            PhotonNetwork.JoinRoom(roomName, GetExpectedUsers());
        }
        private void LeaveRoom()
        {
            roomStatus = RoomStatus.Leaving;
            // Passing true leaves the room as an inactive player rather than removing the player.
            // The follow-up action happens in OnConnectedToMaster, which reads leaveType and
            // joinStatus.
            PhotonNetwork.LeaveRoom(true);
        }
        /// <summary>
        /// Photon calls this after connecting and again after leaving a room. The pending invite,
        /// the room-code search, or the leave reason decides whether a room or lobby is joined
        /// next. Then Status is set and leaveType is cleared.
        /// </summary>
        public override void OnConnectedToMaster()
        {
            base.OnConnectedToMaster();
            Debug.Log("reconnected to master");

            if (JoiningInviteState == InviteState.ConnectingToPhoton)
            {
                JoiningInviteState = InviteState.JoiningPhotonRoom;
                string RI = invitedRoomId; //room id

                // Cross-platform custom rooms are created with the CP_ prefix, so the first three
                // characters of the id are enough to tell them apart.
                bool CP = RI.Substring(0, 3) == CP_PREFIX; //Make sure, cross platform

                //reject them if they cannot cross play and the room is cross platform
                if (CP && !PartyManager.CanPlayCrossplatform)
                {
                    JoiningInviteState = InviteState.None;
                    Prompt.DisplayPrompt("Unable to play crossplatfrom", "Sorry, the room you tried to join is cross platform and at least one party member is prevented from playing cross platform games.", "Ok Daddy", string.Empty, null, null);

                }
                else if (CP && CROSS_PLATFORM == false)
                {
                    Prompt.DisplayPrompt("Cross Platform", "The game you are about to join is cross platform, do you wish to continue?", "Yes Daddy", "No Daddy",
                                        () =>
                                        {
                                            PhotonNetwork.JoinRoom(RI, GetExpectedUsers());
                                        },
                                        () =>
                                        {
                                            JoiningInviteState = InviteState.None;
                                        });
                }
                else
                {
                    PhotonNetwork.JoinRoom(RI , GetExpectedUsers());
                }
            }

            //It was to join via room code!
            if(joinStatus == JoinStatus.JoiningViaCode)
            {
                //Find a custom game with this search!
                SearchForRoomCode();
            }
            //We created a custom game
            else if(leaveType == LeaveType.CreatingCustom)
            {
                //Crossplatform vs default, which is decided by WELVERENJoinLobby
                WELVERENJoinLobby(WELVERENLobby.Custom);
            }
            else if(leaveType == LeaveType.QuitCustomLobby)
            {
                WELVERENJoinLobby(WELVERENLobby.Custom);
            }
            else if(leaveType == LeaveType.Matchmaking)
            {
                //Do nothing, the matchmaking menu will handle this for us. We do not want to join a lobby,
            }
            else if(leaveType == LeaveType.JoiningLobby)
            {
                // Completes WELVERENJoinLobby when it first had to leave a room.
                WELVERENJoinLobby(currentLobby);
            }

            //Just connected to game, but not in a room. just set status to connected
            if(Photon.Pun.PhotonNetwork.OfflineMode == false)
            {
                Status = ConnectingStatus.Connected;
            }
            else
            {
                Status = ConnectingStatus.OfflineMode;
            }

            // Cleared after use, so a later reconnect does not repeat the same follow-up.
            leaveType = LeaveType.None;
        }
        /// <summary>
        /// If this client is in a room, it only leaves and records the target. OnConnectedToMaster
        /// calls back in once the leave completes. Otherwise it joins an SQL lobby whose name
        /// depends on cross-play, e.g. Custom for a cross-play party, or PCCustom when cross-play
        /// is off on PC.
        /// </summary>
        private void WELVERENJoinLobby(WELVERENLobby lobbyType)
        {
            if (PhotonNetwork.InRoom)
            {
                LeaveRoom();
                // Set after LeaveRoom is called. The callback that reads it comes later, from
                // Photon.
                leaveType = LeaveType.JoiningLobby;
                currentLobby = lobbyType;
            }
            else
            {
                //Setup crossplatfrom
                string key = lobbyType.ToString();
                if (CROSS_PLATFORM == false)
                {
                    key = platform.ToString() + key;
                }
                TypedLobby desiredLobby = new TypedLobby(key, LobbyType.SqlLobby);
                currentLobby = lobbyType;
                PhotonNetwork.JoinLobby(desiredLobby);
                lobbyStatus = LobbyStatus.Joining;
            }
        }
        public override void OnJoinedLobby()
        {
            base.OnJoinedLobby();

            lobbyStatus = LobbyStatus.InLobby;

            // Entering the custom lobby gives the local players starting teams before any room is
            // joined.
            if(currentLobby == WELVERENLobby.Custom)
            {
                SetupTeamsPreJoin();
            }
        }
        /// <summary>
        /// Alternates each local party member between team 0 and team 1 by slot. For example, 3
        /// members get 0, 1, 0, which with BABY = 0 and DADDY = 1 means baby, dad, baby.
        /// </summary>
        public void SetupTeamsPreJoin()
        {
            int nextTeam = 0;
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                NetworkPlayers.SetLocalPlayerProperty(NetworkPlayers.PlayerProperties.TEAMIDs[i], nextTeam);
                nextTeam++;
                if (nextTeam > 1)
                {
                    nextTeam = 0;
                }
            }
        }
        /// <summary>
        /// Runs an SQL match on the ROOMCODE lobby property. For example, a code of AB3K becomes
        /// the filter C1='AB3K', and any single quote is doubled so it stays inside the string
        /// literal. An empty toSearch falls back to the current lobby's name. Failure comes back
        /// through OnJoinRandomFailed.
        /// </summary>
        private void SearchForRoomCode()
        {
            string safeCode = (roomCodeToJoin ?? string.Empty).Replace("'", "''");
            string filter = RoomProperties.ROOMCODE + "='" + safeCode + "'";

            //Search for room code!
            if (string.IsNullOrEmpty(toSearch))
            {
                toSearch = PhotonNetwork.CurrentLobby.Name;
            }
            PhotonNetwork.JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, new TypedLobby(toSearch, LobbyType.SqlLobby), filter, partyExpectedUsers);
        }
        /// <summary>
        /// Switches PUN to offline mode if needed and creates a 4-player local room holding the
        /// whole party. Offline rooms never reach a server.
        /// </summary>
        private void CreateLocalGame()
        {
            if (PhotonNetwork.OfflineMode == false)
            {
                PhotonNetwork.OfflineMode = true;
            }

            roomStatus = RoomStatus.Creating;

            RoomOptions options = new RoomOptions();
            options.MaxPlayers = 4;
            options.PublishUserId = true;

            // Uses the first party member's name, so a member called Sam gets the room name Sam's
            // Game.
            string gameName = PartyManager.instance.PartyMembers[0].WELVEREN_Name + "'s Game";
            options.CustomRoomProperties = new Hashtable()
            {
                {RoomProperties.TYPE,  RoomType.Local},
                {RoomProperties.BABYCOUNT, partyBabyCount},
                {RoomProperties.DADCOUNT, partyDadCount},
                {RoomProperties.REALCOUNT, PartyManager.instance.PartyMembers.Count},
                {RoomProperties.ROOMCODE, GetRandomRoomCode()},
                {RoomProperties.NAME, gameName},
            };
            options.CustomRoomPropertiesForLobby = new string[] {
                RoomProperties.TYPE,
                RoomProperties.REALCOUNT,
                RoomProperties.ROOMCODE
            };

            string roomName = System.Guid.NewGuid().ToString();
            // With cleanup off, a leaving player's buffered RPCs and instantiated objects stay in
            // the room cache instead of being removed.
            options.CleanupCacheOnLeave = false; //THIS IS NECESEERRAAYYY WITH RPCS!! OR ELSE!
            PhotonNetwork.CreateRoom(roomName, options, PhotonNetwork.CurrentLobby);
        }
        /// <summary>
        /// Creates a matchmade game room sized from the selected rules, with the party's baby and
        /// dad counts saved by BeginMatchmaking. The dad and baby counts are listed for the lobby
        /// so matchmaking can filter on them.
        /// </summary>
        private void WELVERENCreateGame()
        {
            roomStatus = RoomStatus.Creating;

            RoomOptions options = new RoomOptions();
            // For example, rules with maxBabies 4 and maxDads 1 give a room of 5 players.
            options.MaxPlayers = (byte)((selectedRules.maxBabies + selectedRules.maxDads));
            options.PublishUserId = true;
            options.CustomRoomProperties = new Hashtable()
            {
                {RoomProperties.TYPE,  RoomType.Game},
                {RoomProperties.REALCOUNT, PartyManager.instance.PartyMembers.Count},
                {RoomProperties.BABYCOUNT, partyBabyCount},
                {RoomProperties.DADCOUNT, partyDadCount}
            };
            options.CustomRoomPropertiesForLobby = new string[] {
                RoomProperties.TYPE,
                RoomProperties.DADCOUNT,
                RoomProperties.BABYCOUNT,
                RoomProperties.REALCOUNT
            };

            string roomName = System.Guid.NewGuid().ToString();
            options.CleanupCacheOnLeave = false; //THIS IS NECESEERRAAYYY WITH RPCS!! OR ELSE!
            PhotonNetwork.CreateRoom(roomName, options, PhotonNetwork.CurrentLobby, GetExpectedUsers());
        }
        /// <summary>
        /// Creates an 8-player custom room with a fresh 4-character code, the name from
        /// CreateCustomGame, and HASPASSCODE stored as 1 or 0. Cross-play parties get a CP_ room
        /// name, which invitees check in OnConnectedToMaster.
        /// </summary>
        private void WELVERENCreateCustom()
        {
            roomStatus = RoomStatus.Creating;

            RoomOptions options = new RoomOptions();
            options.MaxPlayers = 8;
            options.PublishUserId = true;
            options.CustomRoomProperties = new Hashtable()
            {
                {RoomProperties.TYPE,  RoomType.Custom},
                {RoomProperties.NAME, customGameName},
                {RoomProperties.REALCOUNT, PartyManager.PartySize},
                {RoomProperties.ROOMCODE, GetRandomRoomCode()},
                {RoomProperties.HASPASSCODE, creatingPrivate == true ? 1 : 0},
                {RoomProperties.CROSSPLATFORM, CROSS_PLATFORM},
            };
            options.CustomRoomPropertiesForLobby = new string[] {
                RoomProperties.TYPE,
                RoomProperties.REALCOUNT,
                RoomProperties.ROOMCODE,
                RoomProperties.NAME,
                RoomProperties.HASPASSCODE,
                RoomProperties.GAMEMODE_NAME
            };
            options.CleanupCacheOnLeave = false; //THIS IS NECESEERRAAYYY WITH RPCS!! OR ELSE!

            string roomName = System.Guid.NewGuid().ToString();

            if(CROSS_PLATFORM == true)
            {
                roomName = CP_PREFIX + roomName;
            }
            PhotonNetwork.CreateRoom(roomName, options, PhotonNetwork.CurrentLobby, GetExpectedUsers());
        }
        /// <summary>
        /// Builds a 4-character code. Each character is, at even odds, an uppercase letter (65 plus
        /// floor(25.9 × f), so A to Z) or a digit (49 plus floor(8.9 × f), so 1 to 9). For example,
        /// f = 0.5 gives floor(12.95) = 12, which is M, or floor(4.45) = 4, which is 5. The letter
        /// O is turned into A.
        /// </summary>
        private string GetRandomRoomCode()
        {
            int length = 4; //How long the code lasts.
            StringBuilder builder = new StringBuilder();
            char ch = 'A';
            for (int i = 0; i < length; i++)
            {
                float f = UnityEngine.Random.value;
                int type = UnityEngine.Random.Range(0, 2);

                if (type == 0)
                {
                    ch = (char)(Mathf.Floor(25.9f * f) + 65);
                }
                else if (type == 1)
                {
                    ch = (char)(Mathf.Floor(8.9f * f) + 49);
                }
                if (ch == 'O' || ch == '0') //WE HAD TO PLAN FOR THIS!
                {
                    ch = 'A';
                }
                builder.Append(ch);
            }
            return builder.ToString();
        }

        public override void OnLeftLobby()
        {
            base.OnLeftLobby();
            lobbyStatus = LobbyStatus.None;
        }
        /// <summary>
        /// Only the creator gets this call, so it publishes the room counts and starts the
        /// reserved-slot evaluation before the create event is raised.
        /// </summary>
        public override void OnCreatedRoom()
        {
            base.OnCreatedRoom();

            UpdateRoomCounts();
            evaluateReservedSlotsPending = true;
            evaluationTimer = 0;
            WELVERENOnCreatedRoom?.Invoke(GetCurrentRoomType());
        }
        private void SetOfflineMode(bool state)
        {            
            if(state == false)
            {
                Status = ConnectingStatus.OfflineMode;
            }
            PhotonNetwork.OfflineMode = state;
        }

        /// <summary>
        /// Marks the disconnect as GoingOffline, so OnDisconnected switches to offline mode and
        /// creates the local room. When no connection exists, it calls OnDisconnected directly so
        /// the same path runs.
        /// </summary>
        public void ConnectToLocalPlay()
        {
            disconnectType = DisconnectType.GoingOffline;
            if (PhotonNetwork.IsConnected == true)
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                OnDisconnected(DisconnectCause.DisconnectByClientLogic);
            }
        }

        #region Dev Rooms
        public string CreateDevRoom()
        {
            // Names the room after the current room count on the server, e.g. room3 when 3 rooms
            // exist.
            string roomName = "room" + PhotonNetwork.CountOfRooms.ToString();

            PhotonNetwork.CreateRoom(roomName, null, TypedLobby.Default);
            return roomName;
        }
        public void CreatePaxRoom()
        {
            PhotonNetwork.CreateRoom("PAX", null, TypedLobby.Default);
        }

        public void CreateGameRoom(int m)
        {
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = 8;

            string roomName = "room" + System.Guid.NewGuid().ToString();
            PhotonNetwork.CreateRoom(roomName, roomOptions, PhotonNetwork.CurrentLobby);
        }
        #endregion

        /// <summary>
        /// Resets roomStatus, takes this client out of offline mode after a local game, and reports
        /// the type saved on join, since the room is gone.
        /// </summary>
        public override void OnLeftRoom()
        {
            base.OnLeftRoom();
            roomStatus = RoomStatus.None;
            if (PhotonNetwork.OfflineMode == true)
            {
                SetOfflineMode(false);
            }

            WELVERENOnLeftRoom?.Invoke(lastRoomType);
        }
        public override void OnCustomAuthenticationFailed(string debugMessage)
        {
            base.OnCustomAuthenticationFailed(debugMessage);
            Debug.LogError("Custom authentication failed: " + debugMessage);
        }
        public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
        {
            base.OnCustomAuthenticationResponse(data);
        }

        public InviteState JoiningInviteState { get { return p_joiningInviteState; } private set { p_joiningInviteState = value; } }
        public void SetInvitedRoomId(string invitedRoomId)
        {
            this.invitedRoomId = invitedRoomId;
        }
        /// <summary>
        /// Records the reason in both fields before disconnecting. When the client is not connected
        /// and ready, it calls OnDisconnected directly, so the reason is still handled.
        /// </summary>
        public void WELVERENDisconnect(DisconnectType type)
        {
            lastWELVERENDisconnectCause = disconnectType = type;
            if (PhotonNetwork.IsConnectedAndReady == true)
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                OnDisconnected(DisconnectCause.DisconnectByClientLogic);
            }
        }

        private void ConnectToPhotonForInvite()
        {
            OnScreenLog.Add("Connecting to photon now.");
            ConnectToPhoton();
        }

        /// <summary>
        /// Refused while in a room. The chosen region is saved to the first party member's save
        /// data, which ConnectToPhoton reads. When offline, a new connect starts. When online, the
        /// disconnect leads OnDisconnected to reconnect in the new region.
        /// </summary>
        public void ChangeRegion(RegionButton regionButton)
        {
            if (PhotonNetwork.InRoom == true)
            {
                return;
            }
            regionCode = regionButton.RegionCode;
            disconnectType = DisconnectType.ChangingRegion;
            PartyManager.instance.PartyMembers[0].GameSaveData.SelectedRegion = regionCode;
            PartyManager.instance.PartyMembers[0].SaveGame();
            if (Offline == true)
            {
                ConnectToWELVEREN();
            }
            else
            {
                PhotonNetwork.Disconnect();
            }
        }

        /// <summary>
        /// Always sets Status to Not_Connected first, then runs the follow-up for the recorded
        /// disconnectType. A region change reconnects, going offline creates a local room, and an
        /// accepted invite reconnects to join it. The type is then cleared.
        /// </summary>
        public override void OnDisconnected(DisconnectCause cause)
        {
            base.OnDisconnected(cause);

            Status = ConnectingStatus.Not_Connected;
            LastDisconnectCause_string = cause.ToString();

            //Connect to another region
            if (disconnectType == DisconnectType.ChangingRegion)
            {
                Debug.Log("Changing region");
                Status = ConnectingStatus.ChangingRegion;
                ConnectToPhoton();
            }

            p_lastDisconnectCause = cause;

            if (disconnectType == DisconnectType.GoingOffline)
            {
                SetOfflineMode(true);
                CreateLocalGame();
            }
            if (disconnectType == DisconnectType.AcceptingInvite)
            {
                ConnectToPhotonForInvite();
            }
            disconnectType = DisconnectType.None;
        }

        /// <summary>
        /// An invite join failure is shown to the player and ends the invite flow. Any failed join
        /// clears the room and join statuses.
        /// </summary>
        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            base.OnJoinRoomFailed(returnCode, message);
            if(JoiningInviteState != InviteState.None)
            {
                Prompt.DisplayPrompt("Failed to Join", "Error message: " + message, "Ok Daddy", string.Empty, null, null);
                JoiningInviteState = InviteState.None;
            }
            roomStatus = RoomStatus.None;
            joinStatus = JoinStatus.None;
        }
        /// <summary>
        /// Only room-code searches are handled here. Before giving up, one more lobby is tried. A
        /// cross-play party moves from Custom to the platform-prefixed lobby, and a party that has
        /// cross-play off but is allowed to use it moves from the prefixed lobby to Custom. Each
        /// switch works only from the exact expected name, so the search stops after the second
        /// lobby.
        /// </summary>
        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            base.OnJoinRandomFailed(returnCode, message);
            Debug.Log(message + " (Return Code:" + returnCode);
            if(joinStatus == JoinStatus.JoiningViaCode)
            {
                //Search for crossplatform room
                if(CROSS_PLATFORM == true)
                {
                    if(toSearch == WELVERENLobby.Custom.ToString())
                    {
                        toSearch = platform.ToString() + toSearch;
                        SearchForRoomCode();
                        return;
                    }
                }
                //Search for if we could play crossplatfrom
                if (CROSS_PLATFORM == false && PartyManager.CanPlayCrossplatform == true)
                {
                    if (toSearch == platform.ToString() + WELVERENLobby.Custom.ToString())
                    {
                        toSearch = WELVERENLobby.Custom.ToString();
                        SearchForRoomCode();
                        return;
                    }
                }
                //Warn the player if above if statements didnt return
                if (PartyManager.CanPlayCrossplatform == true)
                {
                    Prompt.DisplayPrompt("Room code not found", 
                        "Possible reaons:\n" +
                        " - The room has been locked by the player\n" +
                        " - The room does not allow for cross platform\n" +
                        " - The room is on a different game region",
                        "Ok Daddy", string.Empty, null, null);
                }
                else
                {
                    Prompt.DisplayPrompt("Room code not found",
                        "\n\n" +
                        "Possible reaons:\n" +
                        " - The room has been locked by the player\n" +
                        " - The room is cross platform\n" +
                        " - The room is on a different game region\n\n" +
                        " NOTE: Cross platform is not permitted by one or more party members. You will not be able to join cross platform games",
                        "Ok Daddy", string.Empty, null, null);
                }
                Debug.Log(message);
                // After a failed code search the client goes back to the custom lobby and clears
                // the search state.
                ConnectToLobby(WELVERENLobby.Custom);
                roomStatus = RoomStatus.None;
                joinStatus = JoinStatus.None;
            }
        }

        /// <summary>
        /// Keeps currentRoomCode in step when the master publishes a new code, except in matchmade
        /// game rooms.
        /// </summary>
        public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
            base.OnRoomPropertiesUpdate(propertiesThatChanged);
            if(propertiesThatChanged[RoomProperties.ROOMCODE] != null && CurrentRoomType != RoomType.Game)
            {
                currentRoomCode = (string)propertiesThatChanged[RoomProperties.ROOMCODE];
            }
        }

        private void InitializeAllPlayerProperties()
        {
            NetworkPlayers.InitializeAllPlayerProperties();
            platform = Platform.PC;
            // Publishes platform value 1 for the local player, which matches Platform.PC in the
            // enum order.
            NetworkPlayers.SetLocalPlayerProperty(NetworkPlayers.PlayerProperties.Platform, 1);
        }

        #region Photon Network Calls

        /// <summary>
        /// Two-step exchange. A call with respond true asks the receiver to reply with its own
        /// Steam id, which it does only when platform authentication succeeded and Steam is
        /// running. The reply, with respond false, opens the Steam overlay on the sender's profile.
        /// </summary>
        [PunRPC]
        public void SendSteamID(Player target, bool respond, ulong id)
        {
            if (respond)
            {
                if (PlatformHandler.instance.GetAuthenticationStatus() == PlatformHandler.AuthenticationStatus.Authenticated)
                {
                    //If the recipant is not using steam, this does not get sent
                    if (SteamManager.Initialized)
                    {
                        //This gets sent
                        phoView.RPC("SendSteamID", target, null, false, (ulong)SteamUser.GetSteamID());
                    }
                }
            }
            else
            {
                SteamFriends.ActivateGameOverlayToUser("steamid", new CSteamID(id));
            }
        }

        #endregion

        /// <summary>Searches for a room with the given code, leaving the current room first if needed</summary>
        public void JoinRoomCode(string roomCode)
        {
            joinStatus = JoinStatus.JoiningViaCode;
            roomCodeToJoin = roomCode.ToUpper();

            if(roomStatus == RoomStatus.InRoom)
            {
                LeaveRoom();
            }
            else
            {
                toSearch = string.Empty;
                SearchForRoomCode();
            }
        }

        /// <summary>Returns the current room property.</summary>
        public object GetRoomProperty(string property)
        {
            if(PhotonNetwork.CurrentRoom == null)
            {
                return null;
            }
            return PhotonNetwork.CurrentRoom.CustomProperties[property];
        }

        /// <summary>Sets the current room property for all players.</summary>
        public void SetRoomProperty(string prop, object value)
        {
            if (PhotonNetwork.CurrentRoom == null)
            {
                return;
            }
            Photon.Realtime.Room room = PhotonNetwork.CurrentRoom;

            ExitGames.Client.Photon.Hashtable roomprops = new ExitGames.Client.Photon.Hashtable();
            roomprops.Add(prop, value);

            room.SetCustomProperties(roomprops);
        }

        /// <summary>Return a temporary unique ID for splitscreen and online players (does not reserve slots)</summary>
        public string[] GetExpectedUsers()
        {
            return partyExpectedUsers;
        }

        /// <summary>
        /// Rebuilds one placeholder id for each party member after the first, e.g. a party of 3
        /// gets 2 ids such as SPLITSCREEN1234. The numbers come from 0 to 4999. It also publishes
        /// the local party size, which other clients read when counting players.
        /// </summary>
        void PartyUpdated(PartyMember member)
        {
            if (PartyManager.instance.PartyMembers.Count <= 1)
            {
                partyExpectedUsers = null;
            }
            else
            {
                int partyMembers = PartyManager.instance.PartyMembers.Count - 1;
                partyExpectedUsers = new string[partyMembers];

                int index = 0;
                for (int i = 1; i < PartyManager.instance.PartyMembers.Count; i++)
                {
                    string id = SPLITSCREEN + UnityEngine.Random.Range(0, 5000).ToString();
                    partyExpectedUsers[index] = id;
                    index++;
                }
            }
            NetworkPlayers.SetLocalPlayerProperty(NetworkPlayers.PlayerProperties.LOCALPARTYSIZE, PartyManager.PartySize);
        }

        /// <summary>
        /// Returns None outside a room and while the TYPE property is not set yet.
        /// </summary>
        public RoomType GetCurrentRoomType()
        {
            if(PhotonNetwork.InRoom == false)
            {
                return RoomType.None;
            }
            //Room not set yet
            if(PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.TYPE] == null)
            {
                return RoomType.None;
            }
            return (RoomType)GetRoomProperty(RoomProperties.TYPE);
        }

        #region Leaving Rooms
        /// <summary>Kicks a player from the room. This must be called from the master client</summary>
        public void KickPlayer(Player toKick)
        {
            if(PhotonNetwork.IsMasterClient == false)
            {
                Debug.LogError("Error. Only the master client can kick other players");
                return;
            }
            //Sends a kick to the player
            photonView.RPC("Kick", toKick);
        }
        /// <summary>
        /// Runs on the kicked client. It shows a prompt and leaves with leaveType Kicked, which
        /// OnConnectedToMaster does not act on.
        /// </summary>
        [PunRPC]
        public void Kick()
        {
            //pop up here
            Prompt.DisplayPrompt("Kicked", "You were kicked.", "Ok", string.Empty, null, null);
            leaveType = LeaveType.Kicked;
            LeaveRoom();
        }
        public void QuitLocalGame()
        {
            leaveType = LeaveType.QuitGAME;
            LeaveRoom();
        }
        public void QuitCustomGame()
        {
            leaveType = LeaveType.QuitCustomLobby;
            LeaveRoom();
        }
        public void MatchmadeGameFinished()
        {
            leaveType = LeaveType.GameFinished;
            LeaveRoom();
        }
        #endregion

        /// <summary>Simulated the amount of players needed from the user list our party manager wants. also reserves slots for other players in the room</summary>
        private void EvaluateExpectedUsers(bool clearUnusedPhoton)
        {
            if(PhotonNetwork.IsMasterClient == false || PhotonNetwork.InRoom == false)
            {
                return;
            }

            int playerCount = 0;
            foreach(Player player in PhotonNetwork.PlayerList)
            {
                playerCount += NetworkPlayers.GetPlayersPartySize(player) - 1;
            }

            reservedSlots = new string[playerCount];

            //Authorize slots for expected splitscreen players in the room
            for (int i = 0; i < reservedSlots.Length; i++)
            {
                reservedSlots[i] = SPLITSCREEN + i;
            }

            if (reservedSlots.Length == 0)
            {
                PhotonNetwork.CurrentRoom.ClearExpectedUsers();
            }
            else
            {
                PhotonNetwork.CurrentRoom.SetExpectedUsers(reservedSlots);
            }
            UpdateRoomCounts();
        }
        /// <summary>
        /// Skips leaving when not connected or in offline mode. Otherwise it leaves the online room
        /// and records QuitGAME as the reason.
        /// </summary>
        private void QuitGame()
        {
            //We have no connection, dont worry about leaving room
            if (PhotonNetwork.IsConnected == false)
            {
                return;
            }

            //We are in offline mode, not worrying bout it
            if (PhotonNetwork.OfflineMode == true)
            {
                return;
            }

            //Leave any room and set the leave lb type to LEFTGAME
            PhotonNetwork.LeaveRoom();
            leaveType = LeaveType.QuitGAME;
        }

        /// <summary>
        /// Player properties hold party sizes and teams, so any change triggers a recount, which
        /// runs only on the master.
        /// </summary>
        public override void OnPlayerPropertiesUpdate(Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
        {
            base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);
            RoomType roomType = GetCurrentRoomType();
            UpdateRoomCounts();
        }

        /// <summary>
        /// Counts real players plus reserved split-screen slots, e.g. 3 players and 2 expected
        /// users make 5.
        /// </summary>
        private int RealRoomCount()
        {
            if(PhotonNetwork.CurrentRoom.ExpectedUsers == null)
            {
                return PhotonNetwork.CurrentRoom.PlayerCount;
            }
            else
            {
                return PhotonNetwork.CurrentRoom.PlayerCount + PhotonNetwork.CurrentRoom.ExpectedUsers.Length;
            }
        }

        /// <summary>Creates a custom game from rules. This room does not apply matchmaking rules. This can be public or can be private</summary>
        public void CreateCustomGame(string gameName, bool isPrivate)
        {
            customGameName = gameName;
            creatingPrivate = isPrivate;
            WELVERENCreateCustom();
        }

        /// <summary>Tells the network manager to start matchmaking. This will switch the local baby/dad values, and tell the gamemanager to create a room when we are alone</summary>
        public void BeginMatchmaking()
        {
            leaveType = LeaveType.Matchmaking;
            partyBabyCount = PartyManager.instance.GetBabies();
            partyDadCount = PartyManager.instance.GetDaddies();
            LeaveRoom();
        }
        /// <summary>Returns the current party size in lobbies.</summary>
        public int GetRealRoomCount()
        {
            return (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.REALCOUNT];
        }
        public MatchmakingRules GetSelectedRules()
        {
            return selectedRules;
        }

        /// <summary>
        /// Master only. Counts every local slot of every player. Slots on team BABY or DADDY add to
        /// that team, and every slot adds to the real count. For example, a host with baby and dad
        /// slots plus a guest with one unassigned slot gives 1 baby, 1 dad and a real count of 3.
        /// All three values are written in one property update.
        /// </summary>
        private void UpdateRoomCounts()
        {
            //No Known issue, but we saw errors on with multiple login.
            if (PhotonNetwork.IsMasterClient == false)
            {
                return;
            }

            //We are not in a room yet...
            if(PhotonNetwork.InRoom == false)
            {
                return;
            }

            int daddyCount = 0;
            int babyCount = 0;

            int realCount = 0;
            Player[] array = PhotonNetwork.PlayerList;
            foreach(Player player in array)
            {
                int playerPartySize = NetworkPlayers.GetPlayersPartySize(player);
                for(int i = 0; i < playerPartySize; i++)
                {
                    realCount++;
                    int playerTeam = NetworkPlayers.GetPlayersTeam(player, i);
                    if (playerTeam == BABY)
                    {
                        babyCount++;
                    }
                    else if (playerTeam == DADDY)
                    {
                        daddyCount++;
                    }
                }
            }

            if(PhotonNetwork.CurrentRoom.ExpectedUsers != null)
            {
                //switch room party size and dad count
                PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { RoomProperties.BABYCOUNT, babyCount }, { RoomProperties.DADCOUNT, daddyCount }, { RoomProperties.REALCOUNT, realCount } });
            }
            else
            {
                PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { RoomProperties.BABYCOUNT, babyCount }, { RoomProperties.DADCOUNT, daddyCount }, { RoomProperties.REALCOUNT, realCount } });
            }
        }

        public float GetMatchmakingCountdown()
        {
            return startMatchmakingTimer;
        }
        /// <summary>
        /// Master only. Starts at a random player and wraps around, visiting each player once.
        /// Every local slot with team -1 joins the smaller team, e.g. 2 dads and 3 babies gives a
        /// dad, and a tie is settled at random.
        /// </summary>
        private void AssignTeamlessPlayers()
        {
            if(PhotonNetwork.IsMasterClient == false)
            {
                return;
            }

            Player[] players = PhotonNetwork.PlayerList;
            int daddCount = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.DADCOUNT];
            int babCount = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.BABYCOUNT];

            int rand = UnityEngine.Random.Range(0, players.Length);
            for (int ndex = 0; ndex < players.Length; ndex++)
            {
                // Wraps the random start back to 0, so the loop still covers each player exactly
                // once.
                if (rand >= players.Length)
                {
                    rand = 0;
                }
                int playerPartySize = NetworkPlayers.GetPlayersPartySize(players[rand]);
                for (int plyrIndex = 0; plyrIndex < playerPartySize; plyrIndex++)
                {
                    if (NetworkPlayers.GetPlayersTeam(players[rand], plyrIndex) == -1)
                    {
                        //Fill the slots
                        //balance the teams
                        //give someone one at random
                        if (daddCount < babCount)
                        {
                            players[rand].SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[plyrIndex], DADDY } });
                            daddCount++;
                        }
                        else if (babCount < daddCount)
                        {
                            players[rand].SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[plyrIndex], BABY } });
                            babCount++;
                        }
                        //50/50 chance if counts are the same
                        else if (UnityEngine.Random.value < .5f)
                        {
                            //Baby
                            players[rand].SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[plyrIndex], BABY } });
                            babCount++;
                        }
                        else
                        {
                            players[rand].SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[plyrIndex], DADDY } });
                            daddCount++;
                        }
                    }
                }
                rand++;
            }
        }

        public JoinStatus GetJoinStatus()
        {
            return joinStatus;
        }

        /// <summary>
        /// Master only. Gives the newcomer's unassigned slots to the smaller team, using local
        /// copies of the counts so that several slots balance among themselves. A tie goes to
        /// babies. For example, 1 dad and 1 baby makes the first slot a baby and the next a dad.
        /// </summary>
        private void AssignCustomTeamsOnJoin(Player player)
        {
            //Only the master client assigns teams
            if (PhotonNetwork.IsMasterClient == false)
            {
                return;
            }
            Debug.Log("Assigned custom teams on join");

            //DADS VS BABIES!
            int daddCount = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.DADCOUNT];
            int babCount = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomProperties.BABYCOUNT];
            int playerPartySize = NetworkPlayers.GetPlayersPartySize(player);
            for (int plyrIndex = 0; plyrIndex < playerPartySize; plyrIndex++)
            {
                if (NetworkPlayers.GetPlayersTeam(player, plyrIndex) == -1)
                {
                    //Fill the slots
                    //balance the teams
                    if (daddCount < babCount)
                    {
                        player.SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[plyrIndex], DADDY } });
                        daddCount++;
                    }
                    else
                    {
                        //baby
                        player.SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[plyrIndex], BABY } });
                        babCount++;
                    }
                }
            }
        }

        //Sets all teams to the given ID
        public void SetAllLocalTeams(int id)
        {
            Debug.Log("SETTING ALL LOCAL TEAMS THO: " + id);
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { NetworkPlayers.PlayerProperties.TEAMIDs[i], id } });
            }
        }

        /// <summary>
        /// Master only. Turning the code on generates and publishes a fresh code, which other
        /// clients pick up in OnRoomPropertiesUpdate. Turning it off changes only the flag and
        /// leaves the old property in place.
        /// </summary>
        public void ToggleRoomCodeOn()
        {
            if (PhotonNetwork.IsMasterClient == false)
            {
                return;
            }
            roomCodeIsActive = !roomCodeIsActive;

            if(roomCodeIsActive == true)
            {
                currentRoomCode = GetRandomRoomCode();
                Photon.Realtime.Room room = PhotonNetwork.CurrentRoom;

                ExitGames.Client.Photon.Hashtable roomprops = new ExitGames.Client.Photon.Hashtable();
                roomprops.Add(RoomProperties.ROOMCODE, currentRoomCode);

                room.SetCustomProperties(roomprops);
            }
        }
        public bool RoomCodeIsActive()
        {
            return roomCodeIsActive;
        }
        public string GetRoomCode()
        {
            return currentRoomCode;
        }
        public LobbyStatus GetLobbyStatus()
        {
            return lobbyStatus;
        }

        public void JoinCustomGame(RoomInfo roomInfo)
        {
            JoinRoom(roomInfo.Name);
        }

        #region Mute
        public void MutePlayer(string Gamertag)
        {
            if(mutedPlayers.Contains(Gamertag) == false)
            {
                mutedPlayers.Add(Gamertag);
            }
        }
        public void UnmutePlayer(string Gamertag)
        {
            if (mutedPlayers.Contains(Gamertag) == true)
            {
                mutedPlayers.Remove(Gamertag);
            }
        }
        public bool IsMuted(string Gamertag)
        {
            return mutedPlayers.Contains(Gamertag);
        }
        #endregion
        [Foldout("Name Lists")] public RandomNames_List playerNames;
        public Dictionary<string, string> nameMappings = new Dictionary<string, string>();
        /// <summary>
        /// Caches the random alias, so the same real name keeps the same alias for as long as this
        /// object lives.
        /// </summary>
        public string GetRandomPlayerName(string realName)
        {
            if (nameMappings.ContainsKey(realName) == true)
            {
                return nameMappings[realName];
            }
            else
            {
                string randomName = string.Empty;
                randomName = playerNames.FriendlyNameList[UnityEngine.Random.Range(0, playerNames.FriendlyNameList.Length)];
                nameMappings.Add(realName, randomName);
                return randomName;
            }
        }
        /// <summary>
        /// Joins the SQL lobby straight away without leaving a room first. It uses the same naming
        /// as WELVERENJoinLobby: the platform name is prefixed unless the party plays
        /// cross-platform.
        /// </summary>
        public void ConnectToLobby(WELVERENLobby lobby)
        {
            bool createCrossplatformLobby = PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.crossPlayEnabled == true && PartyManager.CanPlayCrossplatform == true;

            currentLobby = lobby;

            string lobbyType = lobby.ToString();
            if (CROSS_PLATFORM == false)
            {
                lobbyType = platform.ToString() + lobbyType;
            }
            PhotonNetwork.JoinLobby(new TypedLobby(lobbyType, LobbyType.SqlLobby));
        }

        public override void OnErrorInfo(ErrorInfo errorInfo)
        {
            base.OnErrorInfo(errorInfo);
            Debug.LogError("Error recieved");
        }

        /// <summary>
        /// Leaves offline mode and pins the region saved by the first party member, falling back to
        /// us. It keeps the ChangingRegion status during a region switch and uses the first
        /// member's online id as the Photon user id, which is published in rooms through
        /// PublishUserId.
        /// </summary>
        private void ConnectToPhoton()
        {
            PhotonNetwork.OfflineMode = false;

            string reg = PartyManager.instance.PartyMembers[0].GameSaveData.SelectedRegion;
            if (string.IsNullOrEmpty(reg) == true)
            {
                reg = "us";
            }
            PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = reg;

            if(Status != ConnectingStatus.ChangingRegion)
            {
                Status = ConnectingStatus.Connecting;
            }
            PhotonNetwork.AuthValues = new Photon.Realtime.AuthenticationValues();
            PhotonNetwork.AuthValues.UserId = PartyManager.instance.PartyMembers[0].OnlineID;
            PhotonNetwork.ConnectUsingSettings();
            //Connect to WELVEREN Servers.
        }

        /// <summary>
        /// Connection states in the order a connect normally goes through them. None, Not_Connected
        /// and OfflineMode are the states from which ConnectToWELVEREN may start.
        /// </summary>
        public enum ConnectingStatus
        {
            None,
            Authenticating,
            Connecting,
            Not_Connected, //When photon cant connect for any reason.
            Connected,
            OfflineMode,
            ChangingRegion
        }
        /// <summary>
        /// Reason stored before a disconnect so that OnDisconnected knows what to do next.
        /// </summary>
        public enum DisconnectType
        {
            None,
            GoingOffline,
            PlayerSignout,
            AppSuspended,
            AcceptingInvite,
            ChangingRegion,
        }
        public enum Platform
        {
            Mobile, PC, Xbox
        }
        /// <summary>
        /// Reason for leaving a room, read by OnConnectedToMaster to choose the next lobby.
        /// </summary>
        public enum LeaveType
        {
            None,
            Kicked, CreatingCustom, Matchmaking, CanceledMatchmaking,
            ///<summary>Leaves room to quit and create custom lobby</summary>
            QuitCustomLobby,
            ///<summary>Leaves current room... so we can join lobby room</summary>
            JoiningLobby,
            QuitGAME,
            GameFinished
        }
        /// <summary>
        /// Steps of joining an invited room: reconnecting to Photon, then joining the room.
        /// </summary>
        public enum InviteState
        {
            None, ConnectingToPhoton, JoiningPhotonRoom
        }
        public enum LobbyStatus
        {
            None, Joining, InLobby
        }
        public enum JoinStatus
        {
            None, JoiningViaCode
        }
        public enum RoomStatus
        {
            None, Creating, Joining, InRoom, Leaving
        }
        /// <summary>
        /// Stored in each room's TYPE property when the room is created.
        /// </summary>
        public enum RoomType
        {
            None, Game, Custom, Local
        }
        /// <summary>
        /// Its names become SQL lobby names, with the platform name added in front unless the party
        /// plays cross-platform.
        /// </summary>
        public enum WELVERENLobby
        {
            None, 
            Custom,
            Classic,
            FamilyGathering,
            Matchmaking,
            PointParty,
            DaddysNightmare,
        }
        /// <summary>
        /// Team ids stored in the player team properties. A slot whose team reads -1 has no team
        /// yet.
        /// </summary>
        public static int BABY = 0;
        public static int DADDY = 1;
        public delegate void WELVERENPhotonPlayerConnected(Player player);
        private string[] partyLeader = new string[] { string.Empty };
        /// <summary>
        /// Rebuilt by EvaluateExpectedUsers and sent to the room as its expected users.
        /// </summary>
        private string[] reservedSlots = new string[0];
        private int prevLocalCount = -1;
        /// <summary>
        /// Set by CreateCustomGame and stored in the room as HASPASSCODE 1 or 0.
        /// </summary>
        private bool creatingPrivate = false;
        /// <summary>
        /// Filled by BeginMatchmaking and written into rooms made by WELVERENCreateGame and
        /// CreateLocalGame.
        /// </summary>
        private int partyBabyCount;
        private int partyDadCount;
    }
}
