/*
 * Shows every blocker object each frame unless the local client is the master client or any listed
 * menu is open, in which case all blockers are hidden.
 */
using Photon.Pun;
using UnityEngine;
using WELVEREN;

public class CustomRuleBlocker : MonoBehaviour
{
    [SerializeField]
    private GameObject[] blockers;

    [SerializeField]
    private WELVERENMenu[] doNotBlock;

    bool Block()
    {
        for (int i = 0; i < doNotBlock.Length; i++)
        {
            // One open menu is enough to stop blocking.
            if (doNotBlock[i].IsOpen)
            {
                return false;
            }
        }
        return !PhotonNetwork.IsMasterClient;
    }

    private void Update()
    {
        for (int i = 0; i < blockers.Length; i++)
        {
            blockers[i].gameObject.SetActive(Block());
        }
    }
}
