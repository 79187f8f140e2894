/*
 * Shows the current Photon ping only when it reaches the minimum set in the first party member's
 * gameplay save, and hides the display otherwise.
 */
using UnityEngine;
using TMPro;
using WELVEREN;

public class PingDisplay : MonoBehaviour
{
    public TextMeshProUGUI pingText;
    const string ms = " ms" ;
    float recentPing;

    public void SetPing(string ping)
    {
        pingText.text = ping + ms;
    }
    public void DeterminePingStatus(GameSaveData saveData)
    {
        float ping = Photon.Pun.PhotonNetwork.GetPing();
        float minPing = PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showPingMin;
        if (ping >= minPing)
        {
            // The text changes only when the ping differs from the last value shown; recentPing
            // starts at 0.
            if (ping != recentPing)
            {
                gameObject.SetActive(true);
                pingText.text = Photon.Pun.PhotonNetwork.GetPing() + ms;
                recentPing = Photon.Pun.PhotonNetwork.GetPing();
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
