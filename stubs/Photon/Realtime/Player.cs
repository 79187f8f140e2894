// Stand-in for Photon Realtime's Player: a client in a room, with its custom properties.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player(bool isLocal)
        {
            IsLocal = isLocal;
            ActorNumber = -1;
        }

        public int ActorNumber { get; internal set; }
        public bool IsLocal { get; }
        /// <summary>
        /// Setting the name here only stores it, while Realtime's setter also sends a local
        /// player's name to the room.
        /// </summary>
        public string NickName { get; set; }
        public string UserId { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();

        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            return PhotonNetwork.SetPlayerProperties(this, propertiesToSet);
        }

        public override bool Equals(object p)
        {
            Player other = p as Player;
            return other != null && other.ActorNumber == ActorNumber;
        }

        public override int GetHashCode()
        {
            return ActorNumber;
        }

        public override string ToString()
        {
            return "#" + ActorNumber.ToString("00") + " '" + NickName + "'";
        }
    }
}
