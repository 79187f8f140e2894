using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class DynamicButtonState : MonoBehaviour
{
    public enum Type
    {
        InRoom,
        MasterClient
    }

    public Type type;

    Button myButt;

    // Start is called before the first frame update
    void Start()
    {
        // Expects a Button on the same GameObject.
        myButt = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame. InRoom enables the button while in any room, and MasterClient
        // enables it only for the room's master client.
        if (type == Type.InRoom)
        {
            myButt.interactable = PhotonNetwork.InRoom;
        }
        else if (type == Type.MasterClient)
        {
            myButt.interactable = PhotonNetwork.IsMasterClient;
        }
    }
}
