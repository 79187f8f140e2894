/*
 * Toggles between showing the room code text and a hidden icon.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class RoomCode_Button : MonoBehaviour
{
    bool showRoomCode;

    [SerializeField]
    Image hiddenIcon;

    [SerializeField]
    RoomCode_TMP roomCode_text;

    private void OnEnable()
    {
        // Set to true so the toggle below flips it to false, leaving the code hidden after every
        // enable.
        showRoomCode = true;

        ToggleRoomCode();
    }

    public void ToggleRoomCode()
    {
        showRoomCode = !showRoomCode;

        hiddenIcon.gameObject.SetActive(!showRoomCode);
        roomCode_text.gameObject.SetActive(showRoomCode);
    }
}
