// The social data assets: the friendly names shown in place of player names without the UGC privilege.
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static partial class Data
    {
        /// <summary>The name list the NetworkManager prefab holds.</summary>
        public static RandomNames_List RandomNames()
        {
            var names = ScriptableObject.CreateInstance<RandomNames_List>();
            names.FriendlyNameList = new[] { "Friendly Baby", "Happy Daddy", "Sleepy Toddler" };
            return names;
        }
    }
}
