/*
 * Static read-only accessors for custom properties of the current Photon room; outside a room both
 * return an empty string.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class WELVERENRoomProperties : MonoBehaviour
    {
        public static string XboxGameSession
        {
            get
            {
                if (!PhotonNetwork.InRoom)
                    return string.Empty;

                object val = PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.XBOXGAMESESSION];
                // A missing session property yields null here, while a missing name below yields
                // an empty string.
                if (val == null)
                    return null;

                return (string)val;
            }
        }

        public static string CustomRoomName
        {
            get
            {
                if (!PhotonNetwork.InRoom)
                    return string.Empty;

                // If the player can't view UGC, we shouldn't bother showing them...
                if (!PartyManager.CanViewUGC)
                    return "Custom Game";

                object val = PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.NAME];
                if (val == null)
                    return string.Empty;

                string str = (string)PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.NAME];
                // The censored result replaces str, so callers only ever receive the filtered
                // name.
                ForbiddenTermsChecker.instance.CensorWord(str, out str);

                return str;
            }
        }
    }
}
