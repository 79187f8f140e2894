/*
 * A mobile PlatformHandler that starts Social sign-in when the local user is not yet
 * authenticated. It returns the player's name and unique id either from the Social user or from
 * local fallbacks, depending on the base authentication status.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace WELVEREN
{
    public class MobileHandler : PlatformHandler
    {
        public override void Authenticate()
        {
            // Skips sign-in when the Social API already reports the user as authenticated.
            if (Social.localUser.authenticated == false)
            {
                Debug.Log("BEGINNING AUTHENTICATION");

                Social.localUser.Authenticate((bool success) =>
                {
                });
            }
        }

        public override string GetPlayerName()
        {
            if (GetAuthenticationStatus() == AuthenticationStatus.Authenticated)
            {
                return Social.localUser.userName;
            }
            else
            {
                return "Player";
            }
        }

        public override string GetUniquePlayerId()
        {
            if (GetAuthenticationStatus() == AuthenticationStatus.Authenticated)
            {
                // Uses the GOOG prefix plus the social id. A GUID string cannot begin with G, so
                // the two id forms never collide.
                return ("GOOG" + Social.localUser.id);
            }
            else
            {
                // Reads the stored id, storing a new GUID on first use. Later calls return that
                // same stored value.
                string id = PlayerPrefs.GetString("NONAUTHPLAYER", System.Guid.NewGuid().ToString());
                PlayerPrefs.SetString("NONAUTHPLAYER", id);
                PlayerPrefs.Save();
                return id;
            }
        }
    }
}
