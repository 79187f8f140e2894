/*
 * Gates acceptance of an invite to a Photon room and passes the room id to OnAcceptedInvite
 * subscribers.
 */
using UnityEngine;
using Photon.Realtime;

namespace WELVEREN
{
    public class WELVERENInvite : MonoBehaviour
    {
        public static InviteEvent OnAcceptedInvite;

        /// <summary>
        /// This should not be called anywhere else besides a platform handler
        /// </summary>
        public static void AcceptInvite(string PhotonRoomId)
        {
            // PartyManager decides first; a false return stops the invite before the multiplayer
            // check.
            if (PartyManager.instance.OnAcceptedInvite() == false)
            {
                return;
            }

            // When CanPlayMultiplayer is false, a prompt is shown and subscribers are not
            // notified.
            if (PartyManager.CanPlayMultiplayer == false)
            {
                Prompt.DisplayPrompt("Unable to play multiplayer", "Sorry, at least one party member is prevented from playing online multiplayer games.", "Ok Daddy", "");
                return;
            }

            // The null-conditional call skips the invoke when nobody has subscribed.
            OnAcceptedInvite?.Invoke(PhotonRoomId);
            Debug.Log("Accepted invite for: " + PhotonRoomId);
        }

        public delegate void InviteEvent(string PhotonRoomId);
    }
}
