/*
 * Spawns one configured item at this object's position and rotation on Start, passing Photon's
 * master client to ItemSpawner, and does nothing when no item is set.
 */
using UnityEngine;

namespace WELVEREN {
    public class ItemSpawnSpecificPoint : MonoBehaviour {

        public Item_Resources_Data itemToSpawn;

        private void Start() {
            Spawn();
        }

        public void Spawn() {
            if (itemToSpawn == null) {

                return;
            }

            ItemSpawner.SpawnItem(itemToSpawn, transform.position, transform.rotation, Photon.Pun.PhotonNetwork.MasterClient);
        }
    }
}
