/*
 * Exposes a Text and a PhotonView for the inspector; on Start it only logs a reminder message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Photon.Pun;
using Action = System.Action;

namespace WELVEREN {
    public class AddToInGameDebug : MonoBehaviour
    {
        public Text text;

        public PhotonView phoView;

        private void Start()
        {
            Debug.Log("TODO: remove this script");
        }
    }
}
