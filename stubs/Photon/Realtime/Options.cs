// Stand-in for Photon Realtime's small option and value types: room and event options, lobbies, authentication, causes.
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool PublishUserId;
        public bool CleanupCacheOnLeave = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    /// <summary>
    /// This enum has only some of Realtime's client states, so states such as Authenticating and
    /// ConnectingToGameServer never occur here.
    /// </summary>
    public enum ClientState
    {
        Disconnected,
        ConnectingToMasterServer,
        ConnectedToMasterServer,
        JoiningLobby,
        JoinedLobby,
        Joining,
        Joined,
        Leaving,
        Disconnecting
    }

    public enum LobbyType
    {
        Default,
        SqlLobby
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby(null, LobbyType.Default);

        public readonly string Name;
        public readonly LobbyType Type;

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
            Type = type;
        }

        internal bool Same(TypedLobby other)
        {
            other = other ?? Default;
            return (Name ?? "") == (other.Name ?? "") && Type == other.Type;
        }

        public override string ToString()
        {
            return "lobby '" + Name + "'[" + Type + "]";
        }
    }

    public enum MatchmakingMode
    {
        FillRoom
    }

    public enum ReceiverGroup
    {
        Others,
        All,
        MasterClient
    }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public class AuthenticationValues
    {
        public string UserId;
    }

    public class AppSettings
    {
        public string FixedRegion;
    }

    public enum DisconnectCause
    {
        None,
        Exception,
        DisconnectByClientLogic
    }

    /// <summary>
    /// This class carries no message, while Realtime's ErrorInfo holds the server's text in Info.
    /// </summary>
    public class ErrorInfo
    {
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
