/*
 * Declares static, parameterless callbacks for Xbox session members joining or leaving and for
 * joining or leaving the game session.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using XB1;
using Multiplayer;

namespace WELVEREN
{
    public class XboxManager : MonoBehaviourPunCallbacks
    {
        public delegate void XboxLiveEvent();
        public static XboxLiveEvent OnMemberJoinedXboxSession, OnMemberLeftXboxSession, OnJoinedXboxGameSession, OnLeftXboxGameSession;
    }
}
