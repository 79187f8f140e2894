/*
 * Inspector-set matchmaking limits: the lobby to use, maximum party size, caps and required
 * minimums for the two roles, and recommended counts for each role.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MatchmakingRules : MonoBehaviour
    {
        public NetworkManager.WELVERENLobby matchmakingLobby;

        public int maxPartySize = 4;
        public int maxDads = 4;
        public int maxBabies = 4;
        public int babiesNeeded = 1;
        public int daddiesNeeded = 1;

        public int recommendedBabies = 4;
        public int recommendedDaddies = 4;
    }
}
