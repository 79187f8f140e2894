/*
 * Holds references to inputs for a custom game's name, password, map, mode and player count;
 * CreateCustomGame does no work.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WELVEREN
{
    public class CustomRoomOptions : MonoBehaviour
    {
        public InputField gameName;
        public InputField password;
        public Text mapName;
        public Dropdown mode;
        public Dropdown players;

        public void CreateCustomGame()
        {

        }
    }
}
