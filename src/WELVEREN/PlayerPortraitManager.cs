/*
 * Single-instance holder of the portrait rigs beneath it, found in Start including inactive
 * children, with a switch that activates or deactivates one linked object.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class PlayerPortraitManager : MonoBehaviour
    {
        public static PlayerPortraitManager instance;
        [HideInInspector] public PlayerPortraitRig[] playerPortraitRigs;

        public GameObject toActivate;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A duplicate manager destroys its whole game object, so the first one is kept.
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            // The rigs are collected in Start, so the array is not filled yet when other objects
            // run Awake.
            playerPortraitRigs = GetComponentsInChildren<PlayerPortraitRig>(true);
        }

        public void ActivateStuff(bool state)
        {
            toActivate.gameObject.SetActive(state);
        }
    }
}
