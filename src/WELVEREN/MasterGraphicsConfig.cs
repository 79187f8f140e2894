/*
 * Asset grouping graphics presets by platform: each platform's System holds one SpecificGraphics
 * asset for the menu and one for each player count from one to four.
 */
using WELVEREN;
using UnityEngine;
using System;

namespace WELVEREN {
    [CreateAssetMenu(menuName = "Scriptables/MasterGraphicsConfig")]
    public class MasterGraphicsConfig : ScriptableObject {
        public System mobile;
        public System xboxOne;
        public System xboxSeries;

        [Serializable]
        public class System {
            public SpecificGraphics menu;
            public SpecificGraphics onePlayer;
            public SpecificGraphics twoPlayer;
            public SpecificGraphics threePlayer;
            public SpecificGraphics fourPlayer;
        }
    }
}
