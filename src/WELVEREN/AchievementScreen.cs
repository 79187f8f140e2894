using Steamworks;
using UnityEngine;

#if !DISABLESTEAMWORKS

namespace WELVEREN
{
    public class AchievementScreen : MonoBehaviour
    {
        public GameObject failedLoad;
        public AchievementDsiplay[] displays;

        private void OnEnable()
        {
            UpdateDisplay();
        }

        public void UpdateDisplay()
        {
            if (!SteamManager.Initialized) return;
        }
    }
}

#endif
