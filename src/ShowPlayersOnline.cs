/*
 * Shows Photon's count of players online. A loading indicator appears while the client is not
 * connected.
 */
using UnityEngine;
using TMPro;
using WELVEREN;
using Photon.Pun;


public class ShowPlayersOnline : MonoBehaviour
{
    public TextMeshProUGUI playersOnline;
    public GameObject loading;

    float timer = 0.0f;
    bool firstTime = true;
    int lastValue;
    void OnEnable()
    {
        timer = 0.0f;
        playersOnline.enabled = false;
        loading.gameObject.SetActive(true);
    }

    void UpdateCount()
    {
        lastValue = PhotonNetwork.CountOfPlayers;
        // A reported count of 0 shows as 1. Because lastValue holds the clamped number, a raw 0
        // never equals it, so Update refreshes every frame while the count is 0.
        lastValue = Mathf.Clamp(lastValue, 1, 10000000); //Don't allow zero playerers
        playersOnline.text = lastValue.ToString();
        playersOnline.enabled = true;
        loading.gameObject.SetActive(false);
    }

    void Update()
    {
        if (NetworkManager.instance.Status != NetworkManager.ConnectingStatus.Connected)
        {
            playersOnline.text = string.Empty;
            loading.gameObject.SetActive(!NetworkManager.instance.Offline);
            timer = 0.0f;
        }
        else
        {
            timer += Time.deltaTime;
            // When connected, the count refreshes every five seconds, or at once when the reported
            // count changes.
            if (timer >= 5.0f || lastValue != PhotonNetwork.CountOfPlayers)
            {
                UpdateCount();
                timer = 0.0f;
                firstTime = false;
            }
        }
    }
}
