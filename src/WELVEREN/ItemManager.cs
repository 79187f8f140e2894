/*
 * Spawns pickup items across a Photon room and tracks which items may spawn. items, spawnStates
 * and itemIcons are parallel lists indexed by item id, and OnValidate pads them to equal length.
 * itemsTurnedOn caches the items whose state is ON for random picks. It is created only by the
 * private FillSpawnArray, yet the toggle, change and random spawn methods all read it. Each spawn
 * allocates a view id locally and sends an RPC, so every client instantiates the same prefab with
 * that id.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace WELVEREN
{
    public class ItemManager : MonoBehaviour
    {
        /// <summary>
        /// GetMaxSpawnRate maps RANDOM and OFF to a maximum of 0.
        /// </summary>
        public enum ItemSpawnRate { LOW, MED, HIGH, RANDOM, OFF }
        public enum ItemSpawnState { OFF, ON }

        public static ItemManager instance;

        public bool RANDOM;
        public ItemSpawnRate currentRate;
        public List<Item> items;
        public List<ItemSpawnState> spawnStates;
        public List<Sprite> itemIcons;

        private List<Item> itemsTurnedOn;
        private PhotonView phoView;

        /// <summary>
        /// Maximum spawn counts that GetMaxSpawnRate returns for LOW, MED and HIGH.
        /// </summary>
        private int lowRate = 2;
        private int medRate = 3;
        private int highRate = 5;

        /// <summary>
        /// Runs in the editor when values change. New items get an ON state and a null icon. The
        /// lists only ever grow, so removing items leaves extra states and icons behind.
        /// </summary>
        private void OnValidate()
        {
            if (items.Count > 0)
            {
                while (spawnStates.Count < items.Count)
                {
                    spawnStates.Add(ItemSpawnState.ON);
                }
                while (itemIcons.Count < items.Count)
                {
                    itemIcons.Add(null);
                }
            }
        }

        private void Awake()
        {
            // Only the first instance registers itself and caches its PhotonView; any later
            // instance keeps phoView null.
            if (instance == null)
            {
                instance = this;
                phoView = GetComponent<PhotonView>();
            }
        }

        /// <summary>
        /// Rebuilds the cache from scratch by walking spawnStates and indexing items at the same
        /// position. For example, states ON, OFF, ON give items 0 and 2.
        /// </summary>
        private void FillSpawnArray()
        {
            itemsTurnedOn = new List<Item>();
            for (int i = 0; i < spawnStates.Count; i++)
            {
                if (spawnStates[i] == ItemSpawnState.ON)
                {
                    itemsTurnedOn.Add(items[i]);
                }
            }
        }

        /// <summary>
        /// Flips one item's state and keeps the cache in step. The Contains checks prevent
        /// duplicate entries and needless removals.
        /// </summary>
        public void ToggleItemSpawnState(int spawnId)
        {
            if (spawnStates[spawnId] == ItemSpawnState.OFF)
            {
                spawnStates[spawnId] = ItemSpawnState.ON;
                if (!itemsTurnedOn.Contains(items[spawnId]))
                {
                    itemsTurnedOn.Add(items[spawnId]);
                }
            }
            else
            {
                spawnStates[spawnId] = ItemSpawnState.OFF;
                if (itemsTurnedOn.Contains(items[spawnId]))
                {
                    itemsTurnedOn.Remove(items[spawnId]);
                }
            }
        }

        /// <summary>
        /// Sets a state explicitly. Setting the state an item already has leaves the cache
        /// unchanged.
        /// </summary>
        public void ChangeItemSpawnState(int spawnId, ItemSpawnState state)
        {
            spawnStates[spawnId] = state;
            if (state == ItemSpawnState.OFF)
            {
                if (itemsTurnedOn.Contains(items[spawnId]))
                {
                    itemsTurnedOn.Remove(items[spawnId]);
                }
            }
            else
            {
                if (!itemsTurnedOn.Contains(items[spawnId]))
                {
                    itemsTurnedOn.Add(items[spawnId]);
                }
            }
        }

        /// <summary>
        /// Reads the state list directly, not the cache.
        /// </summary>
        public bool CanSpawn(int itemId)
        {
            return spawnStates[itemId] == ItemSpawnState.ON;
        }

        public void SpawnItem(int itemId, Vector3 position, Quaternion rotation)
        {
            // A fresh view id is allocated here and sent in the RPC, so every client gives its
            // copy the same id.
            int viewId = PhotonNetwork.AllocateViewID(true);
            // AllViaServer routes the call through the server, so the sender spawns its own copy
            // only when the server echoes the call back, in the same order as the other clients.
            phoView.RPC("NetworkSpawnItem", RpcTarget.AllViaServer, itemId, viewId, position, rotation);
        }

        /// <summary>
        /// Reuses an existing view id and targets a single player, so only that client creates the
        /// item.
        /// </summary>
        public void SpawnItemLate(Player target, int itemId, int viewId, Vector3 position, Quaternion rotation)
        {
            phoView.RPC("NetworkSpawnItem", target, itemId, viewId, position, rotation);
        }

        public void SpawnRandomItem(Vector3 position, Quaternion rotation)
        {
            // Does nothing when no item is turned on.
            if (itemsTurnedOn.Count > 0)
            {
                // The id sent is the item's own spawnId, which NetworkSpawnItem uses as an index
                // into items. Each item's spawnId must therefore equal its position in the list.
                int itemId = itemsTurnedOn[Random.Range(0, itemsTurnedOn.Count)].spawnId;
                int viewId = PhotonNetwork.AllocateViewID(true);
                phoView.RPC("NetworkSpawnItem", RpcTarget.AllViaServer, itemId, viewId, position, rotation);
            }
        }

        [PunRPC]
        public void NetworkSpawnItem(int itemId, int viewId, Vector3 position, Quaternion rotation)
        {
            // Ids outside the items list are ignored rather than causing an exception.
            if (itemId < 0 || itemId >= items.Count)
            {
                return;
            }

            Item item = Instantiate(items[itemId].gameObject, position, rotation).GetComponent<Item>();
            item.SetSpawned();
            // The view id is assigned after instantiation so this copy matches the id used on
            // every other client.
            item.phoView.ViewID = viewId;
            item.transform.position = position;
            item.transform.rotation = rotation;
        }

        /// <summary>
        /// For example, currentRate MED returns 3, while RANDOM and OFF fall through to 0.
        /// </summary>
        public int GetMaxSpawnRate()
        {
            if (currentRate == ItemSpawnRate.LOW)
            {
                return lowRate;
            }
            if (currentRate == ItemSpawnRate.MED)
            {
                return medRate;
            }
            if (currentRate == ItemSpawnRate.HIGH)
            {
                return highRate;
            }
            return 0;
        }

        /// <summary>
        /// Marked as an RPC target, but its body takes no action.
        /// </summary>
        [PunRPC]
        public void FinishedItemSpawns()
        {
        }
    }
}
