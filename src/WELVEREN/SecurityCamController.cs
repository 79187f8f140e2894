/*
 * On the master client, destroys cameras at random from this object's children so only a chosen
 * number remain. Awake collects the child SecurityCamera components, and Start removes the surplus
 * through PhotonNetwork.Destroy, which removes them for every client in the room.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class SecurityCamController : MonoBehaviour
    {
        [SerializeField] int minCams = 4;
        [SerializeField] int maxCams = 4;
        [SerializeField, Header("Debug")] List<SecurityCamera> cameras = new List<SecurityCamera>();

        private void Awake()
        {
            GetComponentsInChildren(cameras);
        }

        private void Start()
        {
            RandomizeCameras();
        }

        void RandomizeCameras()
        {
            if (!PhotonNetwork.IsMasterClient) { return; }

            List<int> toTrash = new List<int>();

            int camSample;
            // Remove all but a random number of cams
            for (int i = 0; i < cameras.Count; i++)
            {
                toTrash.Add(i);
            }
            // Random.Range with int arguments excludes the maximum, but equal bounds return that
            // value. With ten cameras and both bounds at 4, six are destroyed. A negative count
            // skips the loop.
            camSample = cameras.Count - Random.Range(minCams, maxCams);
            for (int i = 0; i < camSample; i++)
            {
                if (toTrash.Count > 0)
                {
                    // Picking from the remaining indices ensures no camera is chosen twice.
                    int removeNum = Random.Range(0, toTrash.Count);
                    int removeIdx = toTrash[removeNum];
                    toTrash.RemoveAt(removeNum);
                    PhotonNetwork.Destroy(cameras[removeIdx].gameObject);
                }
            }
        }
    }
}
