/*
 * Abstract base for per-platform services, reached through the static instance. Subclasses
 * implement Authenticate. SetAuthenticated stores a status and fires OnAuthenticationComplete, and
 * GetAuthenticationStatus and AuthenticationState both read that stored value, which starts at
 * None. Virtual defaults cover avatar, name, unique id, invites and friend requests. The nested
 * CloudSave keeps key:value lines for cloud storage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Photon.Pun;
using System.Text;
using TMPro;

namespace WELVEREN
{
    public abstract class PlatformHandler : MonoBehaviourPunCallbacks
    {
        public enum AuthenticationStatus
        {
            None,
            Authenticating,
            Authenticated,
            SkippedAuthentication,
            FailedAuthentication
        }

        /// <summary>
        /// An immutable pair of a friend's name and presence status, set only in the constructor.
        /// </summary>
        [System.Serializable]
        public class PlatformFriend
        {
            public enum Status
            {
                Offline,
                InGame,
                Online
            }

            private string name;
            private Status status;

            public PlatformFriend(string name, Status status)
            {
                this.name = name;
                this.status = status;
            }

            public string GetName()
            {
                return name;
            }

            public Status GetStatus()
            {
                return status;
            }
        }

        /// <summary>
        /// Holds string key/value pairs and converts them to and from UTF-8 text, with one
        /// key:value line per entry.
        /// </summary>
        protected class CloudSave
        {
            private Dictionary<string, string> map;

            public CloudSave(string name)
            {
                map = new Dictionary<string, string>();
            }

            public void Initialize(byte[] data)
            {
                // Null data leaves the map as it was.
                if (data == null)
                {
                    return;
                }

                string asUtfText = System.Text.Encoding.UTF8.GetString(data);
                // Accepts CRLF, CR or LF line endings.
                string[] lines = asUtfText.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);

                // Stops before the last element, which is the empty string after the trailing
                // newline that GetWriteData writes. For example, "A:5\nB:2\n" splits into "A:5",
                // "B:2" and "", and only the first two are read.
                for (int i = 0; i < lines.Length - 1; i++)
                {
                    // Splits at the first colon only, so "k:a:b" stores key "k" and value "a:b".
                    int split = lines[i].IndexOf(":");
                    string left = lines[i].Substring(0, split);
                    string right = lines[i].Substring(split + 1);
                    // Dictionary.Add throws if a key repeats within the data or is already in the
                    // map.
                    map.Add(left, right);
                }
            }

            public string GetValue(string key)
            {
                if (map.ContainsKey(key))
                {
                    return map[key];
                }
                else
                {
                    // Missing keys read as the string "0", so numeric callers get zero rather than
                    // an error.
                    return "0";
                }
            }

            public byte[] GetWriteData()
            {
                string rawString = string.Empty;
                foreach (KeyValuePair<string, string> kvp in map)
                {
                    // Every entry, including the last, ends with a newline, which the loop bound
                    // in Initialize relies on.
                    rawString += kvp.Key + ":" + kvp.Value + "\n";
                }
                return System.Text.Encoding.UTF8.GetBytes(rawString);
            }

            public Dictionary<string, string> GetCloudMapping()
            {
                // Returns the live dictionary, so edits made through it change this save.
                return map;
            }

            public void EditValue(string key, string value)
            {
                // Inserts or overwrites, so unlike Initialize it does not fail on an existing key.
                if (map.ContainsKey(key))
                {
                    map[key] = value;
                }
                else
                {
                    map.Add(key, value);
                }
            }
        }

        public const string ACHIEVEMENT = "A";
        public const string FRIENDLIST = "FL";

        public static PlatformHandler instance;

        public delegate void OnAuthentication();
        /// <summary>
        /// SetAuthenticated invokes this for every status it receives, including
        /// FailedAuthentication and SkippedAuthentication. Handlers need to read the status to tell
        /// success from failure.
        /// </summary>
        public OnAuthentication OnAuthenticationComplete;

        protected bool allowInvites;

        protected List<PlatformFriend> friends;
        
        private AuthenticationStatus authenticationStatus;

        public abstract void Authenticate();

        public virtual void SetAuthenticated(AuthenticationStatus status)
        {            
            // The status is stored before the callback runs, so handlers see the new value.
            authenticationStatus = status;

            if (OnAuthenticationComplete != null)
            {
                OnAuthenticationComplete();
            }
        }

        public AuthenticationStatus GetAuthenticationStatus()
        {
            return authenticationStatus;
        }

        public AuthenticationStatus AuthenticationState { get => authenticationStatus; }

        protected virtual void Start()
        {
            
        }

        public virtual Texture2D GetPlayerAvatar()
        {
            Debug.LogError("not implemented m8");
            return null;
        }

        public virtual string GetPlayerName()
        {
            Debug.LogError("not implemented m8");
            return "";
        }

        public virtual string GetUniquePlayerId()
        {
            // Base fallback id returned when a subclass does not override this.
            return "-1";
        }

        public virtual void SetInviteStatus(bool isOpen)
        {
            allowInvites = isOpen;
        }

        public virtual void OpenFriendInviteDialogue(PartyMember invoker)
        {

        }

        public virtual void SendFriendRequest(string otherId)
        {
            Debug.Log("Sending friend request to " + otherId);
        }

        public void SetGraphics()
        {
        }

        private void LoadPlayerSettings()
        {
        }

        public void ActivatePPFX()
        {
        }
    }
}
