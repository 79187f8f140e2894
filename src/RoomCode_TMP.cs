/*
 * Shows the current room's room-code custom property and refreshes it when enabled and whenever
 * room properties change. Outside a room, the text is empty.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using TMPro;
using UnityEngine;
using WELVEREN;

public class RoomCode_TMP : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private TextMeshProUGUI roomCode_text;

    public override void OnEnable()
    {
        base.OnEnable();

        UpdateText();
    }

    private void UpdateText()
    {
        if (PhotonNetwork.CurrentRoom == null)
        {
            roomCode_text.text = string.Empty;
            return;
        }

        roomCode_text.text = (string)PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.ROOMCODE];
    }


    /// <summary>
    /// Any property change triggers a refresh, not only a change to the room code.
    /// </summary>
    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        base.OnRoomPropertiesUpdate(propertiesThatChanged);
        UpdateText();
    }
}
