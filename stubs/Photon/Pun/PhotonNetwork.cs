// Stand-in for PUN 2's PhotonNetwork: one in-process client against a local stand-in server; answers come through the PUN callbacks a frame later (at once in offline mode).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        // In the order of ClientState's values.
        private enum State { Disconnected, Connecting, Master, JoiningLobby, Lobby, Joining, Joined, Leaving, Disconnecting }

        internal const int MaxViewIds = 1000;
        private const float SerializationInterval = 0.1f;

        private static readonly List<object> targets = new List<object>();
        private static readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
        private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        private static readonly HashSet<int> allocated = new HashSet<int>();
        private static readonly List<GameObject> instantiated = new List<GameObject>();
        private static State state;
        private static bool offline;
        private static Room room;
        private static string region;
        private static int tick;
        private static float nextSerialize;

        static PhotonNetwork()
        {
            EngineLoop.OnReset += Reset;
            EngineLoop.BeforeUpdate += Update;
            Reset();
        }

        public static Player LocalPlayer { get; private set; }
        public static AuthenticationValues AuthValues { get; set; }
        public static ServerSettings PhotonServerSettings { get; private set; }
        public static TypedLobby CurrentLobby { get; private set; }
        public static bool IsMessageQueueRunning { get; set; }

        public static bool OfflineMode
        {
            get { return offline; }
            set
            {
                if (value == offline)
                {
                    return;
                }
                if (value && IsConnected)
                {
                    Debug.LogError("Can't start OFFLINE mode while connected!");
                    return;
                }
                offline = value;
                queue.Clear();
                state = State.Disconnected;
                LocalPlayer.ActorNumber = -1;
                if (value)
                {
                    Call<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster());
                }
                else if (room != null)
                {
                    LeftRoomCleanup();
                    Call<MonoBehaviourPunCallbacks>(c => c.OnLeftRoom());
                }
            }
        }

        public static ClientState NetworkClientState { get { return offline ? (room != null ? ClientState.Joined : ClientState.ConnectedToMasterServer) : (ClientState)state; } }
        public static bool IsConnected { get { return offline || state >= State.Master; } }
        public static bool IsConnectedAndReady { get { return offline || state == State.Master || state == State.Lobby || state == State.Joined; } }
        public static bool InLobby { get { return !offline && state == State.Lobby; } }
        public static bool InRoom { get { return offline ? room != null : state == State.Joined; } }
        public static Room CurrentRoom { get { return room; } }
        public static Player[] PlayerList { get { return room == null ? new Player[0] : room.SortedPlayers(); } }
        public static Player MasterClient { get { return offline ? LocalPlayer : room == null ? null : room.GetPlayer(room.MasterClientId); } }
        public static bool IsMasterClient { get { return offline || (room != null && room.MasterClientId == LocalPlayer.ActorNumber); } }
        public static string CloudRegion { get { return Online ? region : null; } }
        /// <summary>
        /// PUN 2 reports the players counted in the server's statistics; this stub gives 1 whenever
        /// it is connected online and 0 otherwise.
        /// </summary>
        public static int CountOfPlayers { get { return Online ? 1 : 0; } }
        /// <summary>
        /// Counts only the room this client is in (0 or 1), where PUN 2 reports the server's count
        /// of rooms.
        /// </summary>
        public static int CountOfRooms { get { return ServerRooms().Count(); } }

        private static bool Online { get { return !offline && state >= State.Master; } }

        public static int GetPing()
        {
            int ping;
            // PUN 2 measures the round trip to the server; this stub reports PHOTON_PING_MS when
            // it parses as an integer, else 30, and 0 when not connected online.
            return !Online ? 0 : int.TryParse(Environment.GetEnvironmentVariable("PHOTON_PING_MS"), out ping) ? ping : 30;
        }

        public static bool ConnectUsingSettings()
        {
            if (offline)
            {
                Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
                OfflineMode = false;
            }
            if (state != State.Disconnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
                return false;
            }
            state = State.Connecting;
            LocalPlayer.UserId = AuthValues != null && AuthValues.UserId != null ? AuthValues.UserId : Guid.NewGuid().ToString();
            // PUN 2 picks the best region by ping unless a fixed one is set; this stub never pings
            // and falls back to "us" when no fixed region is set.
            region = (PhotonServerSettings.AppSettings.FixedRegion ?? "us") + "/*";
            Enqueue(ToMaster);
            return true;
        }

        public static void Disconnect()
        {
            if (offline)
            {
                OfflineMode = false;
                Call<MonoBehaviourPunCallbacks>(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
                return;
            }
            if (state == State.Disconnected)
            {
                return;
            }
            queue.Clear();
            state = State.Disconnecting;
            Enqueue(() =>
            {
                if (room != null)
                {
                    LeftRoomCleanup();
                }
                state = State.Disconnected;
                Call<MonoBehaviourPunCallbacks>(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool JoinLobby(TypedLobby typedLobby)
        {
            if (!OnMaster("JoinLobby"))
            {
                return false;
            }
            state = State.JoiningLobby;
            CurrentLobby = typedLobby ?? TypedLobby.Default;
            Enqueue(() =>
            {
                state = State.Lobby;
                Call<MonoBehaviourPunCallbacks>(c => c.OnJoinedLobby());
                if (CurrentLobby.Type == LobbyType.Default)
                {
                    List<RoomInfo> list = Listed(CurrentLobby, null);
                    Call<MonoBehaviourPunCallbacks>(c => c.OnRoomListUpdate(list));
                }
            });
            return true;
        }

        public static bool GetCustomRoomList(TypedLobby typedLobby, string sqlLobbyFilter)
        {
            if (!OnMaster("GetCustomRoomList"))
            {
                return false;
            }
            Enqueue(() =>
            {
                List<RoomInfo> list = Listed(typedLobby, sqlLobbyFilter);
                Call<MonoBehaviourPunCallbacks>(c => c.OnRoomListUpdate(list));
            });
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            return EnterRoom("CreateRoom", roomName, roomOptions, () => new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions ?? new RoomOptions(), RoomLobby(typedLobby), expectedUsers));
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
        {
            return EnterRoom("JoinOrCreateRoom", roomName, roomOptions, () => ServerRooms().FirstOrDefault(r => r.Name == roomName) ?? new Room(roomName, roomOptions ?? new RoomOptions(), RoomLobby(typedLobby), expectedUsers));
        }

        public static bool JoinRoom(string roomName, string[] expectedUsers = null)
        {
            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
                return false;
            }
            return EnterRoom("JoinRoom", roomName, null, () =>
            {
                Room found = ServerRooms().FirstOrDefault(r => r.Name == roomName);
                if (found == null)
                {
                    Call<MonoBehaviourPunCallbacks>(c => c.OnJoinRoomFailed(32758, "Game does not exist"));
                }
                return found;
            });
        }

        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, byte expectedMaxPlayers = 0, MatchmakingMode matchingType = MatchmakingMode.FillRoom, TypedLobby typedLobby = null, string sqlLobbyFilter = null, string[] expectedUsers = null)
        {
            return EnterRoom("JoinRandomRoom", null, null, () =>
            {
                TypedLobby lobby = RoomLobby(typedLobby);
                Room found = ServerRooms().FirstOrDefault(r => lobby.Same(r.Lobby) && r.IsOpen && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers)
                    && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                    && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(p => Equals(r.CustomProperties[p.Key], p.Value)))
                    && (lobby.Type != LobbyType.SqlLobby || SqlFilter.Matches(RoomInfo.Listing(r).CustomProperties, sqlLobbyFilter)));
                if (found == null)
                {
                    Call<MonoBehaviourPunCallbacks>(c => c.OnJoinRandomFailed(32760, "No match found"));
                }
                return found;
            });
        }

        /// <summary>
        /// becomeInactive is ignored here; in PUN 2 it lets the player stay in the room as inactive
        /// while the room's player TTL allows.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (offline)
            {
                if (room != null)
                {
                    LeftRoomCleanup();
                }
                Call<MonoBehaviourPunCallbacks>(c => c.OnLeftRoom());
                Call<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster());
                return true;
            }
            if (state != State.Joined)
            {
                Debug.LogWarning("PhotonNetwork.CurrentRoom is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
                return false;
            }
            state = State.Leaving;
            Enqueue(() =>
            {
                LeftRoomCleanup();
                state = State.Connecting;
                Call<MonoBehaviourPunCallbacks>(c => c.OnLeftRoom());
                Enqueue(ToMaster);
            });
            return true;
        }

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!offline && !InRoom)
            {
                Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room");
                return false;
            }
            // Only this client exists, so OnEvent runs here only for All, or for MasterClient
            // while this client is master; the default Others reaches no one. Unlike PUN 2, target
            // actors, caching and sendOptions are not used.
            ReceiverGroup receivers = raiseEventOptions == null ? ReceiverGroup.Others : raiseEventOptions.Receivers;
            if (receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && IsMasterClient))
            {
                EventData data = new EventData { Code = eventCode, CustomData = eventContent };
                Deliver(() => Call<IOnEventCallback>(c => c.OnEvent(data)));
            }
            return true;
        }

        public static void AddCallbackTarget(object target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public static void RemoveCallbackTarget(object target)
        {
            targets.Remove(target);
        }

        /// <summary>
        /// Unlike PUN 2, no instantiation event goes to other clients and the group argument is not
        /// used; the object exists on this client only.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current state: " + state);
                return null;
            }
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("DefaultPool failed to load \"" + prefabName + "\". Make sure it's in a \"Resources\" folder.");
                return null;
            }
            if (prefab.GetComponentsInChildren<PhotonView>(true).Length == 0)
            {
                Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
                return null;
            }
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject go = Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(active);
            PhotonView[] photonViews = go.GetComponentsInChildren<PhotonView>(true);
            foreach (PhotonView view in photonViews)
            {
                view.ViewID = AllocateViewID(LocalPlayer.ActorNumber);
                view.InstantiationData = data;
                view.instantiated = true;
            }
            instantiated.Add(go);
            go.SetActive(active);
            PhotonMessageInfo info = new PhotonMessageInfo(photonViews[0]);
            foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour is IPunInstantiateMagicCallback)
                {
                    ((IPunInstantiateMagicCallback)behaviour).OnPhotonInstantiate(info);
                }
            }
            return go;
        }

        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
                return;
            }
            PhotonView view = targetGo.GetComponentsInChildren<PhotonView>(true).FirstOrDefault();
            if (view == null)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
                return;
            }
            if (InRoom && !view.IsMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor MasterClient taking over for owner who left: " + view);
                return;
            }
            if (InRoom && !view.instantiated)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + view + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
            instantiated.Remove(targetGo);
            // Removes the object on this client only; PUN 2 also sends a destroy event so other
            // clients remove their copies.
            Object.Destroy(targetGo);
        }

        public static int AllocateViewID(bool roomViewID)
        {
            if (roomViewID && !IsMasterClient)
            {
                Debug.LogError("Only the Master Client can AllocateViewID() for room objects. This client/actorId is not master: " + LocalPlayer);
                return -1;
            }
            return AllocateViewID(roomViewID ? 0 : LocalPlayer.ActorNumber);
        }

        public static int AllocateViewID(int ownerId)
        {
            for (int sub = 1; sub < MaxViewIds; sub++)
            {
                int id = ownerId * MaxViewIds + sub;
                if (!views.ContainsKey(id) && allocated.Add(id))
                {
                    return id;
                }
            }
            throw new Exception("AllocateViewID() failed. The player with id: " + ownerId + " has no more viewIDs left.");
        }

        internal static PhotonView GetPhotonView(int viewId)
        {
            PhotonView view;
            return views.TryGetValue(viewId, out view) && view != null ? view : null;
        }

        internal static void Register(PhotonView view)
        {
            PhotonView old;
            if (views.TryGetValue(view.ViewID, out old) && old != null && old != view)
            {
                Debug.LogError("PhotonView ID duplicate found: " + view.ViewID + ". New: " + view + " old: " + old + ".");
            }
            views[view.ViewID] = view;
            allocated.Add(view.ViewID);
        }

        internal static void Unregister(PhotonView view)
        {
            PhotonView current;
            if (views.TryGetValue(view.ViewID, out current) && ReferenceEquals(current, view))
            {
                views.Remove(view.ViewID);
                allocated.Remove(view.ViewID);
            }
        }

        internal static bool CanSendRpc(PhotonView view, string methodName)
        {
            if (room == null)
            {
                Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
                return false;
            }
            if (view.ViewID < 1)
            {
                Debug.LogError("Illegal view ID:" + view.ViewID + " method: " + methodName + " GO:" + view.gameObject.name);
            }
            return true;
        }

        internal static bool SetRoomProperties(Room target, Hashtable properties)
        {
            if (properties == null || properties.Count == 0 || target != room)
            {
                return false;
            }
            Hashtable changed = Merge(new Hashtable(), properties, false);
            Deliver(() =>
            {
                if (target == room)
                {
                    Merge(target.CustomProperties, changed);
                    Call<MonoBehaviourPunCallbacks>(c => c.OnRoomPropertiesUpdate(changed));
                }
            });
            return true;
        }

        internal static bool SetPlayerProperties(Player player, Hashtable properties)
        {
            if (properties == null || properties.Count == 0)
            {
                return false;
            }
            Hashtable changed = Merge(new Hashtable(), properties, false);
            Room target = room;
            if (target == null || target.GetPlayer(player.ActorNumber) != player)
            {
                Merge(player.CustomProperties, changed);
                return true;
            }
            Deliver(() =>
            {
                if (target == room)
                {
                    Merge(player.CustomProperties, changed);
                    Call<MonoBehaviourPunCallbacks>(c => c.OnPlayerPropertiesUpdate(player, changed));
                }
            });
            return true;
        }

        internal static Hashtable Merge(Hashtable target, Hashtable changes, bool dropNulls = true)
        {
            if (changes != null)
            {
                foreach (KeyValuePair<object, object> entry in changes)
                {
                    if (entry.Value == null && dropNulls)
                    {
                        target.Remove(entry.Key);
                    }
                    else
                    {
                        target[entry.Key] = entry.Value;
                    }
                }
            }
            return target;
        }

        internal static void Deliver(Action action)
        {
            if (offline)
            {
                action();
            }
            else
            {
                Enqueue(action);
            }
        }

        internal static void Call<T>(Action<T> callback) where T : class
        {
            foreach (object target in targets.ToArray())
            {
                if (target is T && !(target is Object && (Object)target == null))
                {
                    try
                    {
                        callback((T)target);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        private static void Enqueue(Action action)
        {
            queue.Add(new KeyValuePair<int, Action>(tick, action));
        }

        private static void Update()
        {
            tick++;
            while (IsMessageQueueRunning && queue.Count > 0 && queue[0].Key < tick)
            {
                Action action = queue[0].Value;
                queue.RemoveAt(0);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (IsMessageQueueRunning && !offline && state == State.Joined && Time.unscaledTime >= nextSerialize)
            {
                nextSerialize = Time.unscaledTime + SerializationInterval;
                foreach (PhotonView view in views.Values.ToArray())
                {
                    if (view != null && view.IsMine && view.Synchronization != ViewSynchronization.Off && view.gameObject.activeInHierarchy)
                    {
                        try
                        {
                            view.Serialize();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
        }

        private static void ToMaster()
        {
            state = State.Master;
            Call<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster());
        }

        private static bool OnMaster(string operation)
        {
            if (!offline && (state == State.Master || state == State.Lobby))
            {
                return true;
            }
            Debug.LogError(operation + " failed. Client is not on the Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }

        private static bool EnterRoom(string operation, string roomName, RoomOptions roomOptions, Func<Room> find)
        {
            if (offline)
            {
                if (room != null)
                {
                    Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
                    return false;
                }
                Join(new Room(roomName ?? "offline room", roomOptions ?? new RoomOptions(), TypedLobby.Default, null), true);
                return true;
            }
            if (!OnMaster(operation))
            {
                return false;
            }
            State previous = state;
            state = State.Joining;
            Enqueue(() =>
            {
                state = previous;
                Room found = find();
                if (found != null)
                {
                    Join(found, !ServerRooms().Contains(found));
                }
            });
            return true;
        }

        private static void Join(Room target, bool created)
        {
            room = target;
            LocalPlayer.ActorNumber = target.Players.Count + 1;
            target.Players[LocalPlayer.ActorNumber] = LocalPlayer;
            if (created)
            {
                target.MasterClientId = LocalPlayer.ActorNumber;
            }
            if (!offline)
            {
                state = State.Joined;
            }
            if (created)
            {
                Call<MonoBehaviourPunCallbacks>(c => c.OnCreatedRoom());
            }
            Call<MonoBehaviourPunCallbacks>(c => c.OnJoinedRoom());
        }

        private static void LeftRoomCleanup()
        {
            if (offline || room.CleanupCacheOnLeave)
            {
                foreach (GameObject go in instantiated)
                {
                    if (go != null)
                    {
                        Object.Destroy(go);
                    }
                }
                instantiated.Clear();
                allocated.RemoveWhere(id => !views.ContainsKey(id));
            }
            room = null;
            LocalPlayer.ActorNumber = -1;
        }

        private static IEnumerable<Room> ServerRooms()
        {
            // A real server lists the rooms of every client; here the only room that exists is the
            // one this client is in. A search made while on the master server therefore finds
            // nothing: JoinRoom and JoinRandomRoom end in their failure callbacks, and
            // JoinOrCreateRoom creates a new room.
            return !offline && room != null ? new[] { room } : new Room[0];
        }

        private static TypedLobby RoomLobby(TypedLobby typedLobby)
        {
            return typedLobby ?? (state == State.Lobby ? CurrentLobby : TypedLobby.Default);
        }

        private static List<RoomInfo> Listed(TypedLobby lobby, string sqlLobbyFilter)
        {
            return ServerRooms().Where(r => r.Lobby.Same(lobby) && r.IsOpen && SqlFilter.Matches(RoomInfo.Listing(r).CustomProperties, sqlLobbyFilter)).Select(RoomInfo.Listing).ToList();
        }

        private static void Reset()
        {
            targets.Clear();
            queue.Clear();
            views.Clear();
            allocated.Clear();
            instantiated.Clear();
            state = State.Disconnected;
            offline = false;
            room = null;
            region = null;
            nextSerialize = 0f;
            LocalPlayer = new Player(true);
            AuthValues = null;
            PhotonServerSettings = new ServerSettings();
            CurrentLobby = null;
            IsMessageQueueRunning = true;
        }
    }
}
