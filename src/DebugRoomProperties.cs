/*
 * Mirrors room state into inspector-visible fields: Update copies whether the current room is
 * open, and each room property update rebuilds a text listing of every custom property. Awake
 * schedules its own GameObject for destruction, which Unity carries out at the end of the frame,
 * so the line after it still runs.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;

public class DebugRoomProperties : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private bool room_is_open = false;


    [SerializeField]
    [TextArea(1, 100)]
    private string roomPropertiesDebug;

    private void Awake()
    {
        Destroy(this.gameObject);

        roomPropertiesDebug = "no room";
    }

    private void Update()
    {
        if (PhotonNetwork.InRoom)
        {
            room_is_open = PhotonNetwork.CurrentRoom.IsOpen;
        }    
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
    }

    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        base.OnRoomPropertiesUpdate(propertiesThatChanged);

        roomPropertiesDebug = string.Empty;

        foreach (object key in PhotonNetwork.CurrentRoom.CustomProperties.Keys)
        {
            // Rebuilt from the full property set, so keys a=1 and b=2 give "a:1,\nb:2,\n".
            roomPropertiesDebug += key.ToString() + ":" + PhotonNetwork.CurrentRoom.CustomProperties[key].ToString() + ",\n";
        }
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        roomPropertiesDebug = "no room";
    }
}
