/*
 * Holds a cross-play toggle and two warning texts, and registers the first instance to wake as the
 * static instance. Later instances stay active, but the static field does not point to them.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class CrossplayToggle : MonoBehaviour
    {
        public static CrossplayToggle instance;

        public Toggle toggle;

        public string warningPrompt = "WARNING: with cross play enabled you may play with players from Xbox, PC, and Mobile";
        public string cantCrossPlatform = "one or more party members is unable to play crossplatform";

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

    }
}
