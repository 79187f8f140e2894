/*
 * Holds a reference to a room-code input field and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public class JoinRoomCodeButton : MonoBehaviour
    {
        public TMP_InputField roomCodeField;
   
    }
}
