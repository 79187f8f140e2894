/*
 * Keeps a spawn rate for every entry in the master item list, turns those rates into weights,
 * picks weighted random items and spawns them on every client through Photon. Settings live in
 * editableJSON and are mirrored into the serializedJSON string, which is what travels over the
 * network. The view owner streams it, the master client sends it to each joining player, and
 * receivers parse it back. Spawning allocates one view ID per PhotonView in the prefab, then an
 * RPC instantiates the prefab everywhere and assigns those IDs. Leaving a room resets every rate
 * to Medium.
 */
using System.Collections.Generic;
using UnityEngine;
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

namespace WELVEREN {
    /// <summary>
    /// Controls the spawning of items.
    /// </summary>
    public class ItemSpawner : MonoBehaviourPunCallbacks, IPunObservable
    {
        private ItemSpawnRate lastGlobalSpawnRate;
        /// <summary>
        /// Weights used for random picks: High is four times as likely as Low and twice as likely
        /// as Medium. Off maps to weight 0.
        /// </summary>
        private const int MEDIUM_WEIGHT = 2;
        private const int HIGH_WEIGHT = 4;
        private const int LOW_WEIGHT = 1;

        public static ItemSpawner instance;

        [Header("The colors used in menus to reflect the ItemSpawnRates")]
        [Foldout("Setup", false)]
        public Color[] Colors;

        [Foldout("Setup", false), SerializeField]
        public Item_Data MasterItemList;

        [SerializeField, Header("Debug")]
        private ItemSettings_JSON editableJSON;

        [SerializeField, Foldout("Network", false), TextArea(0, 50)]
        private string serializedJSON;

        private Dictionary<string, Item> pathToItemCache = new Dictionary<string, Item>();

        private Dictionary<Item_Resources_Data, int> dataToIndex = new Dictionary<Item_Resources_Data, int>();

        /// <summary>
        /// Reads and writes go through the shared instance, so an ItemSpawner must exist.
        /// </summary>
        public static ItemSpawnRate LastSpawnRate
        {
	        get
	        {
                return instance.lastGlobalSpawnRate;
            }	 

	        set
	        {
                instance.lastGlobalSpawnRate = value;
	        }
        }

        public ItemSettings_JSON CurrentSettings
        {
            get
            {
                return editableJSON;
            }
        }

        public OnSettingsUpdated OnRecievedNetworkSettings;

        [System.Serializable]
        public class ItemSettings
        {
            public string itemName;
            public ItemSpawnRate spawnRate;

            public ItemSettings(Item_Resources_Data data)
            {
                itemName = data.itemName;     
            }
        }

        /// <summary>
        /// JsonUtility stores these values as integers, and ToggleSpawnRate steps through them by
        /// number. Reordering the members therefore changes both the cycle and the meaning of
        /// settings already serialized.
        /// </summary>
        public enum ItemSpawnRate
        {
            Medium,
            Low,
            Off,
            High,
        }


        #region MainFunctions
        public static int SpawnItem(Item_Resources_Data itemData, Vector3 position, Quaternion rotation, Player player)
        {
            if (instance == null)
            {
                Debug.LogError("You must have an ItemSpawner instance to spawn items.");
                return -1;
            }

            // In the tutorial, outside developer mode, the prefab is instantiated locally with no
            // network view IDs, and the method returns -1.
            if (!DeveloperMode.IsOn && GameManager.instance && GameManager.instance.GetGameState() == GameManager.GameState.InTutorial)
            {
                Instantiate(Resources.Load<Item>(itemData.prefabPath), position, rotation);

                return -1;
            }

            // SpawnRandomItem passes the master client here, so its spawns go ahead only when run
            // on the master client.
            if (!player.IsLocal)
            {
                Debug.Log("Only the host can create items.");

                return -1;
            }

            if ( itemData == null )
            {
                Debug.Log( "Item data is null" );
                return -1;
            }

            if ( GetItemWeight( itemData ) == 0 )
            {
                Debug.Log( "Item weight is 0: " +  itemData.itemName);
                return -1;
            }

            Item itemRef;
            if (instance.pathToItemCache.ContainsKey(itemData.prefabPath))
            {
                itemRef = instance.pathToItemCache[itemData.prefabPath];
            }
            else
            {
                itemRef = Resources.Load<Item>(itemData.prefabPath);
                instance.pathToItemCache.Add(itemData.prefabPath, itemRef);
            }

            // Allocates one ID per PhotonView in the prefab hierarchy, in GetComponentsInChildren
            // order. The RPC handler assigns them to the spawned copy's views in that same order.
            int[] ids = new int[itemRef.GetComponentsInChildren<PhotonView>().Length];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = PhotonNetwork.AllocateViewID(true);
            }

            // RpcTarget.All includes this client, so the caller also instantiates the item through
            // the RPC handler rather than directly.
            instance.photonView.RPC("SpawnItem", RpcTarget.All, ids, itemData.prefabPath, position, rotation);

            // This ID refers to the Item component's photonview.
            return ids[0];
        }

        public static void SpawnRandomItem(Vector3 position, Quaternion rotation, Item_Data list = null)
        {
            if (list == null && instance != null)
                list = instance.MasterItemList;

            // 1. Find total weight
            int totalWeight = 0;
            for (int i = 0; i < list.itemResourceData.Count; ++i)
            {
                int weight = GetItemWeight( list.itemResourceData[i] );

                if (weight != 0 )
                {
                    totalWeight += weight;
                }
            }

            // When a custom list has nothing spawnable, the master list is tried instead. If the
            // master list itself totals 0, the roll is 0, no weight makes 0 < running total, and
            // nothing spawns.
            if (totalWeight == 0 && instance == null)
                return;

            else if (totalWeight == 0 && list != instance.MasterItemList)
            {
                SpawnRandomItem(position, rotation, instance.MasterItemList);
                return;
            }



            // Example: weights 2, 4 and 1 give totalWeight 7. A roll of 5 fails 5 < 2, then passes
            // 5 < 2 + 4, so the second item spawns.
            int randomNumber = Random.Range(0, totalWeight);
            int weightIterator = 0;


            // 2. Pick an item with respect to item weight
            for (int i = 0; i < list.itemResourceData.Count; ++i)
            {
                int weight = GetItemWeight( list.itemResourceData[i] );

                if (randomNumber < (weightIterator + weight) )
                {
                    SpawnItem( list.itemResourceData[i], position, rotation, PhotonNetwork.MasterClient );
                    return;
                }
                else
                    weightIterator += weight;
            }
        }

        /// <summary>
        /// Items unknown to dataToIndex, or whose settings slot is missing, count as Medium.
        /// Without an instance the fallback 2 also equals MEDIUM_WEIGHT.
        /// </summary>
        public static int GetItemWeight( Item_Resources_Data toCheck )
        {
            if (instance != null)
            {
                if (!instance.dataToIndex.ContainsKey( toCheck ) )
                    return MEDIUM_WEIGHT;

                int settingsIndex = instance.dataToIndex[toCheck];
                ItemSettings[] allSettings = instance.editableJSON?.itemSettings;
                // A settings array parsed from the network can differ in length from the master
                // list, hence the bounds and null checks.
                if (allSettings == null || settingsIndex >= allSettings.Length || allSettings[settingsIndex] == null)
                    return MEDIUM_WEIGHT;

                ItemSpawnRate spawnRatez = allSettings[settingsIndex].spawnRate;
                if (spawnRatez == ItemSpawnRate.Medium)
                    return MEDIUM_WEIGHT;
                else if (spawnRatez == ItemSpawnRate.High)
                    return HIGH_WEIGHT;
                else if (spawnRatez == ItemSpawnRate.Low)
                    return LOW_WEIGHT;
                else
                    return 0;
            }

            return 2;
        }

        public static int GetGlobalItemId( Item_Resources_Data toCheck )
        {
            if ( instance == null )
                return -1;

            // Returns the index in the master list, which is the same index used by dataToIndex,
            // ToggleSpawnRate, SetSpawnRate and GetData, or -1 if the item is absent.
            return instance.MasterItemList.itemResourceData.IndexOf( toCheck );
        }


        void Awake()
        {
            // The first instance becomes the shared one. A later one destroys its whole GameObject
            // immediately.
            if (instance == null)
                instance = this;
            else
            {
                DestroyImmediate(gameObject);
            }

            InitializeSettings();
        }

        [PunRPC]
        public void SpawnItem(int[] item_ids, string prefabPath, Vector3 position, Quaternion rotation)
        {
            Item itemRef;
            if (pathToItemCache.ContainsKey(prefabPath))
            {
                itemRef = pathToItemCache[prefabPath];
            }
            else
            {
                itemRef = Resources.Load<Item>(prefabPath);
            }

            // Rejects a missing prefab, or fewer IDs than the prefab has PhotonViews, because each
            // view needs its own ID.
            if (itemRef == null || item_ids == null || item_ids.Length < itemRef.GetComponentsInChildren<PhotonView>().Length)
            {
                Debug.Log("Could not spawn item: " + prefabPath);
                return;
            }

            var spawnedItem = Instantiate(itemRef, position, rotation);
            // Do all the item collection sync system stuff
            var views = spawnedItem.GetComponentsInChildren<PhotonView>();

            for (int i = 0; i < views.Length && i < item_ids.Length; i++)
            {
                views[i].ViewID = item_ids[i];
            }
        }
        #endregion
        #region Settings
        void InitializeSettings()
        {
            // Builds one settings entry per master item at the same index, defaulting to Medium,
            // the enum's zero value. A repeated entry in the master list makes dataToIndex.Add
            // throw.
            editableJSON = new ItemSettings_JSON(MasterItemList.itemResourceData.Count);

            for (int i = 0; i < MasterItemList.itemResourceData.Count; ++i)
            {
                ItemSettings newSettings = new ItemSettings(MasterItemList.itemResourceData[i]);

                dataToIndex.Add(MasterItemList.itemResourceData[i], i);

                editableJSON.itemSettings[i] = newSettings;
            }

            UpdateSerializedJSON();
        }

        public void UpdateSerializedJSON()
        {
            // Writes pretty-printed JSON. It must be refreshed after any edit to editableJSON,
            // because serializedJSON is what gets streamed and sent to joining players.
            serializedJSON = JsonUtility.ToJson(editableJSON, true);
        }

        public ItemSpawnRate ToggleSpawnRate(int itemId)
        {
            // Cycles by enum number: Medium 0 to Low 1 to Off 2 to High 3, and 4 wraps back to
            // Medium.
            int rateToggleId = (int)editableJSON.itemSettings[itemId].spawnRate;
            rateToggleId += 1;

            if (rateToggleId >= 4)
                rateToggleId = 0;

            editableJSON.itemSettings[itemId].spawnRate = (ItemSpawnRate)rateToggleId;

            UpdateSerializedJSON();

            return editableJSON.itemSettings[itemId].spawnRate;
        }

        public void SetSpawnRate(int itemId, ItemSpawnRate spawnRate, bool updateSerializedJSON = true)
        {
            // Passing false lets callers batch several changes and serialize once, as
            // RestoreDefaults does.
            editableJSON.itemSettings[itemId].spawnRate = spawnRate;

            if (updateSerializedJSON)
                UpdateSerializedJSON();
        }

        /// <summary>
        /// Important note:: OnSerializeView is onlyCalled when a change occurs
        /// So if the client isnt synced from the beginning, you're gonna have a bad time...
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="info"></param>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Only the view owner writes. Every reader replaces its settings wholesale with the
            // parsed string and then notifies listeners.
            if (stream.IsWriting)
                stream.SendNext(serializedJSON);

            else if (stream.IsReading)
            {
                serializedJSON = (string)stream.ReceiveNext();

                editableJSON = JsonUtility.FromJson<ItemSettings_JSON>(serializedJSON);

                OnRecievedNetworkSettings?.Invoke();
            }
        }

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            base.OnPlayerEnteredRoom(newPlayer);

            // Only the master client answers, sending its current string straight to the newcomer
            // so it starts in sync.
            if (PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("SyncSettingsToPlayer", newPlayer, serializedJSON);
            }
        }

        public Item_Resources_Data GetData(int globalId)
        {
            return instance.MasterItemList.itemResourceData[globalId];
        }
        #endregion

        [PunRPC]
        public void SyncSettingsToPlayer(string serializedJson)
        {
            // Follows the same update path as the stream read: store the string, parse it into
            // editableJSON, then notify listeners.
            serializedJSON = serializedJson;

            editableJSON = JsonUtility.FromJson<ItemSettings_JSON>(serializedJSON);

            OnRecievedNetworkSettings?.Invoke();
        }

        public override void OnLeftRoom()
        {
            base.OnLeftRoom();

            RestoreDefaults();
        }

        /// <summary>
        /// Used to notify listeners that the spawn settings were received over the network.
        /// </summary>
        public delegate void OnSettingsUpdated();

        /// <summary>
        /// Used to restore the default settings of the spawner when leaving a room
        /// </summary>
        private void RestoreDefaults()
        {
            // Resets every rate to Medium without reserializing per item, then writes the JSON
            // once.
            for (int i = 0; i < MasterItemList.itemResourceData.Count; ++i)
            {
                SetSpawnRate(i, ItemSpawnRate.Medium, false);
            }

            UpdateSerializedJSON();
        }
    }
}
