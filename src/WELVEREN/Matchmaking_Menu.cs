/*
 * Runs a Photon matchmaking flow as a state machine kept in a static field. BeginMatchmaking
 * connects to the queue's lobby, joining the lobby starts a filtered random room join, and a
 * failed join falls back to creating a room. Inside a room the master client keeps one room
 * property holding the summed party sizes; every client displays it and the master's Update uses
 * it to decide when to start. The master then assigns teams per party and sends each player its
 * ids by RPC, and receivers enter Starting. When the master's three-second countdown ends it
 * broadcasts Complete and loads the game, while leaving by prompt or timeout exits the room and
 * OnLeftRoom returns the UI to the play menu.
 */
using Homebrew;
using Michsky.UI.Zone;
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
    
namespace WELVEREN
{
    public class Matchmaking_Menu : MonoBehaviourPunCallbacks, IPunObservable
    {
        /// <summary>
        /// States mostly advance in declaration order. Quitting is entered only from
        /// SearchingForPlayers, and None is restored on disable, on leaving a room while the menu
        /// is open, and on the master just before the game loads.
        /// </summary>
        public enum Matchmaking
        {
            None,
            ConnectingToLobby,
            SearchingForRoom,
            CreatingRoom,
            SearchingForPlayers,
            Starting,
            Quitting,
            Complete,
        }

        [SerializeField] private MainPanelManager main_panels;

        [SerializeField] private WELVERENMenu connectingScreen;
        [SerializeField] private WELVERENMenu playMenu;

        [SerializeField] private PhotonView photonView;

        [SerializeField] private TextMeshProUGUI matchmakingQueueName_text;
        [SerializeField] private TextMeshProUGUI status_text;
        [SerializeField] private TextMeshProUGUI playerCount_text;
        [SerializeField] private TextMeshProUGUI countdown_text;

        [SerializeField] private WELVERENMenu menu;

        [Header("Debug")]
        [SerializeField] private Matchmaking_Queue current_queue;

        /// <summary>
        /// Set by AssignTeams on the master from GetAlgo and kept for inspection.
        /// </summary>
        [SerializeField] private TeamAssignmentAlgorithm last_algo;

        private enum TeamAssignmentAlgorithm
        {
            KeepPartyMembersTogether,
            Random
        }

        /// <summary>
        /// Static, so the state is shared by every instance and readable by other code through
        /// MatchmakingState.
        /// </summary>
        [SerializeField] private static Matchmaking p_matchMakingState;
        /// <summary>
        /// The current point in the state machine in which matchmaking is.
        /// </summary>
        public static Matchmaking MatchmakingState
        {
            get { return p_matchMakingState; }
        }

        [SerializeField] private GameObject quit_button;

        /// <summary>
        /// Seconds spent in SearchingForPlayers, compared against the queue's giveUpTime; reset
        /// only in OnEnable.
        /// </summary>
        private float timeout_counter = 0.0f;
        /// <summary>
        /// Seconds left before a start once the minimum player count is met. It is refilled to
        /// startTimeIfMinimumsHit whenever the count is below the minimum.
        /// </summary>
        private float minimums_met_count = 0.0f;
        /// <summary>
        /// Starting countdown in seconds, set to 3 by SetStarting and run down only on the master.
        /// </summary>
        private float countdown = 0.0f;

        // Really cheap networking. Only the master will ever update this, others will receive the value over the network
        private int network_search_countdown = 0;
        /// <summary>
        /// Key of the room property holding the summed party sizes. It is also the only property
        /// exposed to the lobby, so the SQL filter in SearchForRoom can compare against it.
        /// </summary>
        private string REAL_PLAYER_COUNT_sqlcolumn = "C0";

        public override void OnEnable()
        {
            base.OnEnable();

            // Each enable starts the timeout from zero.
            timeout_counter = 0.0f;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            p_matchMakingState = Matchmaking.None;
        }

        /// <summary>
        /// Stores the value so the writing side of OnPhotonSerializeView sends it, then shows it.
        /// Callers truncate the float countdowns, so 9.7 seconds shows as 9.
        /// </summary>
        private void ShowCountdown(int time_remaining)
        {
            // Setting countdown float to int for networking
            network_search_countdown = time_remaining;

            countdown_text.enabled = true;
            countdown_text.text = time_remaining.ToString();
        }

        /// <summary>
        /// The writing side sends the last shown countdown on every serialization. The reading side
        /// shows the received number unless its local countdown equals the queue's
        /// startTimeIfMinimumsHit, in which case it hides the text.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(network_search_countdown);
                return;
            }
            else
            {
                int time_remaining = (int)stream.ReceiveNext();

                if (countdown != current_queue.startTimeIfMinimumsHit)
                {
                    ShowCountdown(time_remaining);
                    return;
                }
            }
            // Reached only by a reader whose local countdown equals startTimeIfMinimumsHit.
            countdown_text.enabled = false;
        }

        private void Update()
        {
            // Handles a lobby that is already joined while in ConnectingToLobby by calling the
            // handler directly. If the menu is closed, the handler returns without changing state,
            // so this call repeats every frame.
            if (p_matchMakingState == Matchmaking.ConnectingToLobby && PhotonNetwork.InLobby)
            {
                OnJoinedLobby();
            }

            // Quitting is offered only while searching for players, matching the guard in
            // LeaveMatchmaking.
            quit_button.gameObject.SetActive(p_matchMakingState == Matchmaking.SearchingForPlayers);
            playerCount_text.enabled = PhotonNetwork.InRoom;

            if (PhotonNetwork.IsMasterClient)
            {
                // The master hides the text every frame; ShowCountdown re-enables it later in the
                // same frame only while a countdown is running.
                countdown_text.enabled = false;

                if (p_matchMakingState == Matchmaking.SearchingForPlayers)
                {
                    // Summed party sizes from the room property kept by UpdateRealRoomCount, not
                    // Photon's connection count.
                    int player_count = (int)PhotonNetwork.CurrentRoom.CustomProperties[REAL_PLAYER_COUNT_sqlcolumn];

                    // Example with maxPlayers 8, minPlayers 4 and startTimeIfMinimumsHit 10: at 8
                    // the match starts at once. At 5 the count runs down from 10 and starts at
                    // zero, and dropping to 3 refills it to 10.
                    if (player_count == current_queue.maxPlayers)
                    {
                        p_matchMakingState = Matchmaking.Starting;
                        // Team RPCs go out here. SetStarting, run when they arrive, sets the
                        // three-second countdown that the Starting branch below runs down.
                        AssignTeams();
                    }
                    else if (player_count >= current_queue.minPlayers)
                    {
                        minimums_met_count -= Time.deltaTime;

                        if (minimums_met_count <= 0.0f)
                        {
                            p_matchMakingState = Matchmaking.Starting;
                            AssignTeams();
                        }
                        else
                        {
                            ShowCountdown((int)minimums_met_count);
                        }
                    }
                    else
                    {
                        minimums_met_count = current_queue.startTimeIfMinimumsHit;
                    }
                }
                else if (p_matchMakingState == Matchmaking.Starting)
                {
                    countdown -= Time.deltaTime;
                    if (countdown <= 0)
                    {
                        // Dropping to None first makes this branch run once. The master then tells
                        // all clients matchmaking is complete and starts the game with the queue's
                        // game mode.
                        p_matchMakingState = Matchmaking.None;
                        photonView.RPC(nameof(Complete), RpcTarget.All);

                        MapSettings.StartMatchmadeGameWithMap(current_queue.gamemode);
                    }
                    else
                    {
                        ShowCountdown((int)countdown);
                    }
                }
            }

            // Runs on every client, not just the master, so any member can time out and leave on
            // its own.
            if (p_matchMakingState == Matchmaking.SearchingForPlayers)
            {
                timeout_counter += Time.deltaTime;
                if (timeout_counter >= current_queue.giveUpTime)
                {
                    Prompt.DisplayPrompt("TIMEOUT", "Matchmaking timed out.", "Ok Daddy", string.Empty);
                    LeaveMatchmaking();
                }
            }
        }

        /// <summary>
        /// Runs only on the master. It assumes PhotonNetwork.PlayerList is not empty, because the
        /// first entry seeds the sorted list.
        /// </summary>
        private void AssignTeams()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            // First, we place everyone based on the size of their party
            List<Player> players = new List<Player>();

            Player[] photonPlayers = PhotonNetwork.PlayerList;

            players.Add(photonPlayers[0]);

            // Orders players by party size, largest first. Each player is inserted before the
            // first listed player with a strictly smaller party, otherwise appended, so ties keep
            // join order; sizes 1, 3, 2 become 3, 2, 1.
            for (int i = 1; i < photonPlayers.Length; i++)
            {
                int partySize = NetworkPlayers.GetPlayersPartySize(photonPlayers[i]);

                for (int j = 0; j < players.Count; j++)
                {
                    int otherPartySize = NetworkPlayers.GetPlayersPartySize(players[j]);
                    if (partySize > otherPartySize)
                    {
                        players.Insert(j, photonPlayers[i]);
                        break;
                    }
                    else if (j == players.Count - 1)
                    {
                        players.Add(photonPlayers[i]);
                        break;
                    }
                }
            }
            // Second, we iteratively assign each player to the smallest group
            int current_team = Random.Range(0, current_queue.teams.Length);
            // Counts start at zero and the first team is random, so the largest party does not
            // always land on team 0.
            int[] current_team_counts = new int[current_queue.teams.Length];

            // After sorting, players[0] holds the largest party, so its size picks the algorithm.
            last_algo = GetAlgo(NetworkPlayers.GetPlayersPartySize(players[0]));

            for (int i = 0; i < players.Count; i++)
            {
                int party_size = NetworkPlayers.GetPlayersPartySize(players[i]);
                int[] player_team_ids = new int[party_size];

                for (int j = 0; j < party_size; j++)
                {
                    // Once a team's count reaches its teamMax, the next member goes to the
                    // smallest team instead.
                    if (current_team_counts[current_team] >= current_queue.teams[current_team].teamMax)
                    {
                        current_team = GetSmallestTeam(current_team_counts);
                    }

                    player_team_ids[j] = current_team;
                    current_team_counts[current_team]++;

                    // Random spreads a party by moving to the smallest team after every member.
                    // KeepPartyMembersTogether keeps filling the current team until it is full.
                    if (last_algo == TeamAssignmentAlgorithm.Random)
                    {
                        current_team = GetSmallestTeam(current_team_counts);
                    }
                }
                // Each new party starts on the smallest team. With two teams of teamMax 4 and
                // parties 3, 2, 1, 1, 1 starting on team 0 under KeepPartyMembersTogether, counts
                // go [3,0], [3,2], [3,3], [4,3], [4,4].
                current_team = GetSmallestTeam(current_team_counts);
                Debug.Log("algo: " + last_algo.ToString());
                Debug.Log("Sending teams: ");

                for (int k = 0; k < player_team_ids.Length; ++k)
                {
                    Debug.Log(player_team_ids[k]);
                }

                // Finally, we send this information to the player, and tell the local PlayerManager which team to assign to.
                photonView.RPC(nameof(SetLocalTeamIds), players[i], new object[] { player_team_ids });
            }
        }

        /// <summary>
        /// Returns the index of the lowest count, with ties going to the lowest index; [2,1,1]
        /// gives 1.
        /// </summary>
        private int GetSmallestTeam(int[] current_team_counts)
        {
            int current_team = 0;
            for (int j = 1; j < current_team_counts.Length; j++)
            {
                if (current_team_counts[j] < current_team_counts[current_team])
                {
                    current_team = j;
                }
            }
            return current_team;
        }

        /// <summary>
        /// Chooses Random when the players outside the biggest party are fewer than that party's
        /// other members. With 8 players and a biggest party of 5, 3 &lt; 4 gives Random; with a
        /// biggest party of 4, 4 &lt; 3 fails and parties stay together.
        /// </summary>
        private TeamAssignmentAlgorithm GetAlgo(int biggestParty)
        {
            if ((int)PhotonNetwork.CurrentRoom.CustomProperties[REAL_PLAYER_COUNT_sqlcolumn] - biggestParty < biggestParty - 1)
            {
                return TeamAssignmentAlgorithm.Random;
            }
            else
            {
                return TeamAssignmentAlgorithm.KeepPartyMembersTogether;
            }
        }

        /// <summary>
        /// Called on each player by the master. Entry i of ids is the team for local party member
        /// i, and members beyond the array fall back to team 0.
        /// </summary>
        [PunRPC]
        public void SetLocalTeamIds(int[] ids)
        {
            SetStarting();

            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                if (i < ids.Length)
                {
                    NetworkPlayers.SetLocalPlayerTeam(i, ids[i]);
                }
                else
                {
                    NetworkPlayers.SetLocalPlayerTeam(i, 0);
                }
            }
        }

        /// <summary>
        /// Puts this client into Starting with a three-second countdown; only the master acts on
        /// that countdown in Update.
        /// </summary>
        private void SetStarting()
        {
            countdown = 3;
            p_matchMakingState = Matchmaking.Starting;
            status_text.text = "Starting in...";
        }

        /// <summary>
        /// Broadcast by the master when its countdown ends.
        /// </summary>
        [PunRPC]
        public void Complete()
        {
            p_matchMakingState = Matchmaking.Complete;
        }

        [SerializeField]
        public void BeginMatchmaking(Matchmaking_Queue queue)
        {
            // Entry point. The queue is kept for the room filter, room size, team limits and
            // timers used by every later step.
            current_queue = queue;
            minimums_met_count = queue.startTimeIfMinimumsHit;
            countdown_text.enabled = false;

            p_matchMakingState = Matchmaking.ConnectingToLobby;
            matchmakingQueueName_text.text = queue.QueueDisplayName;
            // Set back to true in OnLeftRoom.
            menu.SetDisableGameobjectOnClose(false);

            status_text.text = "Connecting to Lobby...";

            Debug.LogError("Connecting to lobby: " + queue.QueueDisplayName);
            Debug.LogError(PhotonNetwork.IsConnectedAndReady);
            Debug.LogError(PhotonNetwork.InLobby);
            Debug.LogError(gameObject.activeSelf);

            // The lobby join surfaces through OnJoinedLobby or the polling in Update.
            NetworkManager.instance.ConnectToLobby(queue.QueueLobby);
        }

        public override void OnJoinedLobby()
        {
            base.OnJoinedLobby();

            // The lobby and room handlers act only while the menu is open and otherwise leave the
            // state as it is.
            if (!menu.IsOpen)
            {
                Debug.LogError("Menu is not open.");
                return;
            }

            Debug.LogError("Joined matchmade lobby: " + PhotonNetwork.CurrentLobby.ToString());
            p_matchMakingState = Matchmaking.SearchingForRoom;

            status_text.text = "Searching for room...";
            SearchForRoom();
        }

        private void SearchForRoom()
        {
            // Only rooms with space for the whole local party match: maxPlayers 8 and a party of 3
            // give the filter "C0 <= 5".
            string filter = $"{REAL_PLAYER_COUNT_sqlcolumn} <= {current_queue.maxPlayers - PartyManager.PartySize}";

            Debug.Log("Searching with filter " + filter);
            // If no room matches, control continues in OnJoinRandomFailed. The network manager's
            // expected users are passed along with the filter.
            PhotonNetwork.JoinRandomRoom(null,
                (byte)current_queue.maxPlayers,
                typedLobby: PhotonNetwork.CurrentLobby,
                sqlLobbyFilter: filter,
                expectedUsers: NetworkManager.instance.GetExpectedUsers());
        }

        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            base.OnJoinRandomFailed(returnCode, message);

            if (!menu.IsOpen)
            {
                return;
            }

            // No suitable room was found, so this client creates one and becomes its master.
            p_matchMakingState = Matchmaking.CreatingRoom;
            CreateRoom();
        }

        private void CreateRoom()
        {
            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
            string[] visibleHash = new string[] { REAL_PLAYER_COUNT_sqlcolumn };


            // The creator seeds the count with its own party size, since UpdateRealRoomCount runs
            // only when others enter or leave.
            hash[REAL_PLAYER_COUNT_sqlcolumn] = PartyManager.PartySize;

            hash[NetworkManager.RoomProperties.TYPE] = NetworkManager.RoomType.Game;
            hash[NetworkManager.RoomProperties.REALCOUNT] = PartyManager.PartySize;

            Debug.Log("Creating matchmade room with " + hash.ToString());

            RoomOptions options = new RoomOptions()
            {
                MaxPlayers = (byte)current_queue.maxPlayers,
                PublishUserId = true,
                CustomRoomProperties = hash,
                CustomRoomPropertiesForLobby = visibleHash,
                CleanupCacheOnLeave = false
            };

            // A fresh GUID gives each matchmade room a unique name. CleanupCacheOnLeave set to
            // false keeps a leaving player's cached events in the room.
            PhotonNetwork.CreateRoom(
                System.Guid.NewGuid().ToString(),
                options,
                PhotonNetwork.CurrentLobby,
                NetworkManager.instance.GetExpectedUsers()
                );
        }

        /// <summary>
        /// Shows summed party sizes against capacity, for example "5/8". It runs on joining and on
        /// every room property change.
        /// </summary>
        private void UpdateDisplay()
        {
            playerCount_text.text = PhotonNetwork.CurrentRoom.CustomProperties[REAL_PLAYER_COUNT_sqlcolumn].ToString() + "/" + current_queue.maxPlayers.ToString();
        }
        /// <summary>
        /// Only the master writes the count, so there is a single writer; party sizes 2, 1 and 3
        /// give 6.
        /// </summary>
        private void UpdateRealRoomCount()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }
            int playerCount = 0;
            foreach (Photon.Realtime.Player player in PhotonNetwork.PlayerList)
            {
                int partySize = NetworkPlayers.GetPlayersPartySize(player);
                playerCount += partySize;
            }


            Photon.Realtime.Room current = PhotonNetwork.CurrentRoom;
            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
            hash.Add(REAL_PLAYER_COUNT_sqlcolumn, playerCount);

            current.SetCustomProperties(hash);
        }

        /// <summary>
        /// Any arrival or departure makes the master recount parties.
        /// </summary>
        public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
        {
            base.OnPlayerEnteredRoom(newPlayer);

            UpdateRealRoomCount();
        }
        public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
        {
            base.OnPlayerLeftRoom(otherPlayer);

            UpdateRealRoomCount();
        }

        /// <summary>
        /// The master's count update reaches every client here, keeping the display current.
        /// </summary>
        public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
            base.OnRoomPropertiesUpdate(propertiesThatChanged);
            UpdateDisplay();
        }
        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();

            if (!menu.IsOpen)
            {
                return;
            }
            Debug.Log("Joined matchmade room");

            // From here the master's Update checks for enough players and every client runs its
            // timeout.
            p_matchMakingState = Matchmaking.SearchingForPlayers;
            status_text.text = "Searching for players...";
            UpdateDisplay();
        }

        /// <summary>
        /// Offered only while searching; confirming calls LeaveMatchmaking.
        /// </summary>
        public void PromptLeaveMatchmaking()
        {
            if (p_matchMakingState != Matchmaking.SearchingForPlayers)
            {
                return;
            }

            Prompt.DisplayPrompt("Matchmaking",
                                 "Are you sure you want to exit matchmaking?",
                                 "Yes Daddy",
                                 "No Daddy",
                                 LeaveMatchmaking);
        }

        private void LeaveMatchmaking()
        {
            // Checked again because the prompt's confirm can arrive after the state has moved on,
            // for example to Starting.
            if (p_matchMakingState != Matchmaking.SearchingForPlayers)
            {
                return;
            }

            p_matchMakingState = Matchmaking.Quitting;
            // Completion continues in OnLeftRoom.
            PhotonNetwork.LeaveRoom();
        }

        public override void OnLeftRoom()
        {
            base.OnLeftRoom();

            if (!menu.IsOpen)
            {
                return;
            }

            // Restores the panel behaviour switched off in BeginMatchmaking, returns to the first
            // panel and the play menu, and opens the connecting screen.
            p_matchMakingState = Matchmaking.None;
            menu.SetDisableGameobjectOnClose(true);

            main_panels.SetSwapIndex(0);

            main_panels.SwapOutPanel(playMenu);

            main_panels.CloseMenu();
            connectingScreen.OpenMenu();
        }
    }
}
