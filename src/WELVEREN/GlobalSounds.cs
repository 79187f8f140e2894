using System;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// This class is made up of many subclasses which are made up of different AudioSourceHandlers. These are audio sources
    /// with random clip variations and volume levels. These are stored in a global location which is useful for playing sounds on menu
    /// objects such as buttons.
    /// 
    /// Example:
    /// Button selection sounds and in game notification sounds
    /// 
    /// You are not limited to two types of audio source handlers. Sometimes you may need something to loop, alternate between two sounds,
    /// or something else. Feel free to modify/build on top of AudioSourceHandler to suit your needs.
    /// </summary>
    public class GlobalSounds : MonoBehaviour
    {
        /// <summary>
        /// Singleton; the first instance wins and any later duplicate object is destroyed.
        /// </summary>
        public static GlobalSounds instance;

        /// <summary>
        /// Groups of handlers shown as sections in the inspector so menus and chores can reach
        /// shared sounds.
        /// </summary>
        [Serializable]
        public class Chores
        {
            public AudioSourceHandler score;
            public AudioSourceHandler complete;
            public AudioSourceHandler start;
        }

        [Serializable]
        public class UI
        {
            public AudioSourceHandler click;
            public AudioSourceHandler backButton;
        }

        [Serializable]
        public class BabyMonitorSounds
        {
            public AudioSourceHandler click1;
            public AudioSourceHandler click2;

            public AudioSourceHandler select;
            public AudioSourceHandler unlock;
            public AudioSourceHandler swipe;
    }

        [Serializable]
        public class DadWatch
        {
            public AudioSourceHandler notification;
        }

        public Chores chores;
        public UI ui;
        public BabyMonitorSounds babyMonitor;
        public DadWatch dadWatch;

        void Awake()
        {
            // The whole duplicate GameObject is destroyed, not just this component.
            if (instance == null) instance = this;
            else Destroy(gameObject);
        }
    }
}
