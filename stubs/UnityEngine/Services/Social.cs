// Stand-in for Unity's Social API (UnityEngine.GameCenterModule): no social platform here, so the local user never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public string id => "0";
            public string userName => "";
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: no platform to authenticate with");
                callback?.Invoke(false);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
    }
}
