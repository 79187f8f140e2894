using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// Shows connection status and hides the reconnect button until connected.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    public Text connectionState;
    public Button reconnect;

    public Color connectingCol;
    public Color failedCol;

    private void OnEnable()
    {
        StartCoroutine(ShowStatus());
    }

    private IEnumerator ShowStatus()
    {
        connectionState.color = connectingCol;
        reconnect.gameObject.SetActive(false);

        // Waits one frame at a time until connected or disconnected.
        while (!PhotonNetwork.IsConnected && PhotonNetwork.NetworkClientState != ClientState.Disconnected)
        {
            connectionState.text = "Connecting...";

            yield return null;
        }

        // False after the loop only when the client has disconnected.
        if (PhotonNetwork.IsConnected)
        {
            connectionState.text = "";
            reconnect.gameObject.SetActive(false);
        }
        else
        {
            connectionState.text = "Failed to connect to server.";
            connectionState.color = failedCol;
            reconnect.gameObject.SetActive(true);

            // Starts over once a new attempt begins, so a later connection clears the failure.
            while (PhotonNetwork.NetworkClientState == ClientState.Disconnected)
            {
                yield return null;
            }
            StartCoroutine(ShowStatus());
        }
    }

    public void Reconnect()
    {
        // Starts another status loop; it does not reconnect by itself.
        StartCoroutine(ShowStatus());
    }

}
