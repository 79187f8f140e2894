using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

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

        // Waits one frame at a time with no timeout until connected.
        while (!PhotonNetwork.IsConnected)
        {
            connectionState.text = "Connecting...";

            yield return null;
        }

        // Always true after the loop, so the failure branch is never reached.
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
        }
    }

    public void Reconnect()
    {
        // Starts another status loop; it does not reconnect by itself.
        StartCoroutine(ShowStatus());
    }

}
