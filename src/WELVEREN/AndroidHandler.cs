/*
 * Supplies the player's name and a stable id on Android. It uses the Social local user when the
 * base handler reports Authenticated, and local fallbacks otherwise.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace WELVEREN
{
    public class AndroidHandler : PlatformHandler
    {
        public static string GooglePlayKey = "Use_GP";

        public override void Authenticate()
        {
        }

        void SuccessfulGooglePlay()
        {
        }

        public void SkipGooglePlayAuthentication()
        {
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
                // Prefixes the social user id with "GOOG". A GUID string only holds hex digits and
                // dashes, so it can never start with G, and the two id forms stay distinct.
                return ("GOOG" + Social.localUser.id);
            }
            else
            {
                // The GUID argument is only a default. On first run it becomes the stored id, and
                // later calls read back that same value while discarding the freshly made GUID.
                string id = PlayerPrefs.GetString("NONAUTHPLAYER", System.Guid.NewGuid().ToString());
                PlayerPrefs.SetString("NONAUTHPLAYER", id);
                PlayerPrefs.Save();
                return id;
            }
        }
    }
}
