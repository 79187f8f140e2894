/*
 * Pairs a Photon Player with a local index and fixes a display name at construction. Getters
 * expose the name, the Photon user id, the Player and the index.
 */
using UnityEngine;
using Photon.Realtime;

namespace WELVEREN
{
    [System.Serializable]
    public class NetworkMember
    {
        Player player;
        int localId;
        string displayName;

        public NetworkMember(Player player, int localId)
        {
            this.player = player;
            this.localId = localId;
            // The nickname is read once, so later nickname changes do not reach displayName.
            this.displayName = player.NickName;

            // Only non-zero indices get a suffix. Nickname "Player" with localId 2 becomes "Player
            // 2", while localId 0 keeps the bare nickname.
            if (localId > 0)
            {
                displayName = displayName + " " + localId.ToString();
            }
        }
        
        public string GetPlayerName()
        {
            return displayName;
        }

        public string GetPhotonUserId()
        {
            return player.UserId;
        }

        public Player GetPhotonPlayer()
        {
            return player;
        }

        public int GetLocalId()
        {
            return localId;
        }
    }
}
