/*
 * Acts as a placeholder. On the owning client it network-spawns one randomly chosen item from a
 * list at its own pose, then moves itself under the disabled hierarchy.
 */
using UnityEngine;
using Photon.Pun;
using System;

namespace WELVEREN
{
    public class ItemSpawnGroup : Item
    {
        [Homebrew.Foldout("Spawn Group", true)]
        [Tooltip("You must manually set this to the item group's folder!")]
        public string localPath = "Items/";
        string spawnGroup = "/SpawnGroup/";

        public Item[] itemGroup;
        protected override void Awake()
        {
            //Nothing!
        }
        protected override void Start()
        {
            // Base Awake and Start are not called, so the PhotonView is fetched here before
            // SpawnItem reads it.
            phoView = this.GetComponent<PhotonView>();
            SpawnItem();
        }
        public void SpawnItem()
        {
            if (phoView.IsMine)
            {
                // Random.Range with int bounds excludes the max, so r covers every index; e.g. a
                // length of 3 gives 0 to 2.
                int r = UnityEngine.Random.Range(0, itemGroup.Length);
                PhotonNetwork.Instantiate(localPath + spawnGroup + itemGroup[r].name, this.transform.position, this.transform.rotation);
            }
            this.transform.parent = HierarchyManager.DisabledTransform;

        }
    }
}
