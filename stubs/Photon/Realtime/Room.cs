// Stand-in for Photon Realtime's RoomInfo and Room: a room as listed in a lobby, and the room this client is in.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class RoomInfo
    {
        protected bool isOpen = true;

        public string Name { get; protected set; }
        public bool IsOpen { get { return isOpen; } }
        public Hashtable CustomProperties { get; protected set; } = new Hashtable();

        internal static RoomInfo Listing(Room room)
        {
            RoomInfo info = new RoomInfo { Name = room.Name, isOpen = room.IsOpen };
            foreach (string key in room.LobbyKeys)
            {
                if (room.CustomProperties.ContainsKey(key))
                {
                    info.CustomProperties[key] = room.CustomProperties[key];
                }
            }
            return info;
        }
    }

    public class Room : RoomInfo
    {
        internal readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();
        internal readonly TypedLobby Lobby;
        internal readonly string[] LobbyKeys;
        internal readonly bool CleanupCacheOnLeave;
        internal int MasterClientId;

        internal Room(string name, RoomOptions options, TypedLobby lobby, string[] expectedUsers)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            CleanupCacheOnLeave = options.CleanupCacheOnLeave;
            LobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
            Lobby = lobby;
            ExpectedUsers = expectedUsers;
            PhotonNetwork.Merge(CustomProperties, options.CustomRoomProperties);
        }

        /// <summary>
        /// Setting IsOpen here only changes this object, while Realtime's setter also sends the
        /// change to the server as a room property.
        /// </summary>
        public new bool IsOpen { get { return isOpen; } set { isOpen = value; } }
        public byte MaxPlayers { get; }
        public int PlayerCount { get { return Players.Count; } }
        public string[] ExpectedUsers { get; private set; }

        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            return PhotonNetwork.SetRoomProperties(this, propertiesToSet);
        }

        /// <summary>
        /// This replaces the list locally and returns nothing, while Realtime sends the new list to
        /// the server and returns a bool.
        /// </summary>
        public void SetExpectedUsers(string[] newExpectedUsers)
        {
            ExpectedUsers = newExpectedUsers;
        }

        public void ClearExpectedUsers()
        {
            ExpectedUsers = new string[0];
        }

        internal Player GetPlayer(int id)
        {
            Player player;
            return Players.TryGetValue(id, out player) ? player : null;
        }

        internal Player[] SortedPlayers()
        {
            return Players.Values.OrderBy(p => p.ActorNumber).ToArray();
        }
    }
}
