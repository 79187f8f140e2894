/*
 * Writes the name of the current Photon lobby into a UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class LobbyDebugger : MonoBehaviour
{
    public Text text;
    
    void Update()
    {
        text.text = "Current Lobby: " + PhotonNetwork.CurrentLobby.Name;
    }
}
