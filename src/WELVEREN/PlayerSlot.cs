/*
 * Holds references to a player name, a load-amount text and a team icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PlayerSlot : MonoBehaviour
    {
        public Text playerName;
        public Text playerLoadAmount;
        public Image teamIcon;
    } 
}
