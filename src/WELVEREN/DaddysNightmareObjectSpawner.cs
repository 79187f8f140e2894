/*
 * On Start, the master client places the networked items for a round at random spawn points taken
 * from per-room lists: gas cans, generators, one evil box with brown drinks, and potions. Rooms
 * the map reports as disabled are first removed from spawnRooms on every client, so all later
 * draws use enabled rooms only. Gas cans, generators and potions are each drawn without
 * replacement from the pooled points of all rooms. If points run out, an error is logged and that
 * kind stops early. OnValidate checks in the editor that the room list lines up with the map data.
 */
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class DaddysNightmareObjectSpawner : MonoBehaviour
    {
        /// <summary>
        /// The gas can total is generatorsToSpawn * gasPerGenerator, so 3 and 1 give 3 cans.
        /// </summary>
        [SerializeField] private int generatorsToSpawn = 3;
        [SerializeField] private int gasPerGenerator = 1;
        [SerializeField] private int potionsToSpawn = 3;

        public Item_Resources_Data GasCanData => gasCanData;

        [SerializeField] private Map_Data map;
        [FoldoutAttribute("Data")][SerializeField] private Item_Resources_Data gasCanData;
        [FoldoutAttribute("Data")] [SerializeField] private Item_Resources_Data generatorData;
        [FoldoutAttribute("Data")] [SerializeField] private Item_Resources_Data evilBoxData;
        /// <summary>
        /// Must follow the order of map.rooms; OnValidate compares the names index by index.
        /// </summary>
        [SerializeField] private List<DaddysNightmareRoomSpawns> spawnRooms = new List<DaddysNightmareRoomSpawns>();

        [FoldoutAttribute("Data")] [SerializeField] private Item_Resources_Data brownDrinkData;
        [FoldoutAttribute("Data")] [SerializeField] private Item_Resources_Data potionData;
        /// <summary>
        /// Set by the first SpawnEvilBox, so later calls to that public method only add another
        /// evil box.
        /// </summary>
        private bool brownDrinksSpawned;
        /// <summary>
        /// A count mismatch only logs a message and skips the per-room checks. Otherwise the first
        /// failing room logs an error and returns before the success message. Each room on its own
        /// must hold enough generator and gas points for the whole draw, more than the pooled draw
        /// needs. Potion and brown drink points are not checked.
        /// </summary>
        private void OnValidate()
        {
            if (spawnRooms.Count != map.rooms.Length)
            {
                Debug.Log("The number of spawnRooms does not match the number of " + map.mapName + " rooms.");
            }
            else
            {
                for (int i = 0; i < spawnRooms.Count; i++)
                {
                    if (spawnRooms[i].RoomName != map.rooms[i].RoomName)
                    {
                        Debug.LogError("spawnRoom: " + i + ", does not match " + map.mapName + " room " + i);
                        return;
                    }

                    if (spawnRooms[i].GeneratorSpawns == null || spawnRooms[i].GeneratorSpawns.Count < generatorsToSpawn)
                    {
                        Debug.LogError("Incorrect setup for spawnRoom: " + spawnRooms[i].RoomName + ". You need at least " +
                                       generatorsToSpawn + " generator spawns");
                        return;
                    }

                    if (spawnRooms[i].GasSpawns == null ||
                        spawnRooms[i].GasSpawns.Count < generatorsToSpawn * gasPerGenerator)
                    {
                        Debug.LogError("Incorrect setup for spawnRoom: " + spawnRooms[i].RoomName + ". You need at least " +
                                       (generatorsToSpawn * gasPerGenerator) + " gas can spawns");
                        return;
                    }

                    if (spawnRooms[i].EvilBoxSpawn == null)
                    {
                        Debug.LogError("spawnRoom: " + spawnRooms[i].RoomName + " needs an evil box spawn");
                        return;
                    }
                }
            }

            Debug.Log(gameObject.name + " is setup correctly."); }

        /// <summary>
        /// RemoveDisabledRooms must run first so that no spawn method draws from a disabled room.
        /// </summary>
        private void Start()
        {
            RemoveDisabledRooms();
            SpawnGasCans();
            SpawnGenerators();
            SpawnEvilBox();
            SpawnPotions();
        }

        private void SpawnGasCans()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }
            int toSpawn = generatorsToSpawn * gasPerGenerator;
            List<Transform> allSpawns = new List<Transform>();
            for (int i = 0; i < spawnRooms.Count; i++)
            {
                for (int j = 0; j < spawnRooms[i].GasSpawns.Count; j++)
                {
                    allSpawns.Add(spawnRooms[i].GasSpawns[j]);
                }
            }

            // Each picked point is removed, so no two cans share a point.
            for (int i = 0; i < toSpawn; i++)
            {
                if (allSpawns.Count == 0)
                {
                    Debug.LogError("Error. Not enough gas cans were able to be spawned. Check your setup of " +
                                   gameObject.name);
                    return;
                }
                // The integer overload of Random.Range excludes the maximum, so t is always a
                // valid index.
                int t = Random.Range(0, allSpawns.Count);
                Transform spawn_point = allSpawns[t];
                allSpawns.RemoveAt(t);
                PhotonNetwork.Instantiate(gasCanData.prefabPath, spawn_point.position, spawn_point.rotation);
            }
        }

        /// <summary>
        /// Same draw as the gas cans, but with generator points and a count of generatorsToSpawn.
        /// </summary>
        private void SpawnGenerators()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }
            List<Transform> allSpawns = new List<Transform>();
            for (int i = 0; i < spawnRooms.Count; i++)
            {
                for (int j = 0; j < spawnRooms[i].GeneratorSpawns.Count; j++)
                {
                    allSpawns.Add(spawnRooms[i].GeneratorSpawns[j]);
                }
            }

            for (int i = 0; i < generatorsToSpawn; i++)
            {
                if (allSpawns.Count == 0)
                {
                    Debug.LogError("Error. Not enough generators were able to be spawned. Check your setup of " +
                                   gameObject.name);
                    return;
                }
                int t = Random.Range(0, allSpawns.Count);
                Transform spawn_point = allSpawns[t];
                allSpawns.RemoveAt(t);
                PhotonNetwork.Instantiate(generatorData.prefabPath, spawn_point.position, spawn_point.rotation);
            }
        }

        /// <summary>
        /// Puts one evil box in a randomly chosen room, then, on the first call only, a brown drink
        /// at every brown drink spawn point in the remaining rooms.
        /// </summary>
        public void SpawnEvilBox()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }
            
            // One candidate per enabled room, so the room is picked uniformly, whatever the number
            // of other points it has.
            List<Transform> possibleSpawns = new List<Transform>();
            for (int i = 0; i < spawnRooms.Count; i++)
            {
                possibleSpawns.Add(spawnRooms[i].EvilBoxSpawn);
            }
                
            int t = Random.Range(0, possibleSpawns.Count);
            Transform spawnPoint = possibleSpawns[t];
            PhotonNetwork.Instantiate(evilBoxData.prefabPath, spawnPoint.position, spawnPoint.rotation);

            if (brownDrinksSpawned)
            {
                return;
            }
            brownDrinksSpawned = true;

            // The list is reused. Brown drink lists are optional, so null or empty ones are
            // skipped.
            possibleSpawns.Clear();
            for (int i = 0; i < spawnRooms.Count; i++)
            {
                if (spawnRooms[i].BrownDrinkSpawns != null && spawnRooms[i].BrownDrinkSpawns.Count != 0)
                {
                    for (int j = 0; j < spawnRooms[i].BrownDrinkSpawns.Count; j++)
                    {
                        possibleSpawns.Add(spawnRooms[i].BrownDrinkSpawns[j]);
                    }
                }
            }

            if (possibleSpawns.Count == 0)
            {
                return;
            }
            t = Random.Range(0, possibleSpawns.Count);
            // Every collected point gets a drink; no random subset is chosen.
            for (int i = 0; i < possibleSpawns.Count; i++)
            {
                spawnPoint = possibleSpawns[i];
                PhotonNetwork.Instantiate(brownDrinkData.prefabPath, spawnPoint.position, spawnPoint.rotation);
            }
        }

        /// <summary>
        /// Same draw as the generators, using each room's PotionSpawns list.
        /// </summary>
        private void SpawnPotions()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            List<Transform> possible_potion_spawns = new List<Transform>();
            for (int i = 0; i < spawnRooms.Count; i++)
            {
               for (int j = 0; j < spawnRooms[i].PotionSpawns.Count; j++)
               {
                   possible_potion_spawns.Add(spawnRooms[i].PotionSpawns[j]);
               }
            }

            for (int i = 0; i < potionsToSpawn; i++)
            {
                if (possible_potion_spawns.Count == 0)
                {
                    Debug.LogError("Error. Not enough potions were able to be spawned. Check your setup of " +
                                   gameObject.name);
                    return;
                }
                int t = Random.Range(0, possible_potion_spawns.Count);
                Transform spawn_point = possible_potion_spawns[t];
                possible_potion_spawns.RemoveAt(t);
                PhotonNetwork.Instantiate(potionData.prefabPath, spawn_point.position, spawn_point.rotation);
            }
        }

        /// <summary>
        /// The index steps back after RemoveAt so the room shifted into slot i is also checked. For
        /// example, with [A, B, C] and A disabled, A is removed and B is checked next at index 0.
        /// </summary>
        private void RemoveDisabledRooms()
        {
            for (int i = 0; i < spawnRooms.Count; i++)
            {
                if (!Map.instance.IsRoomEnabled(spawnRooms[i].RoomName))
                {
                    spawnRooms.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Per-room spawn points set in the inspector. RoomName links the entry to the map's room
        /// and to Map.IsRoomEnabled.
        /// </summary>
        [System.Serializable]
        private struct DaddysNightmareRoomSpawns
        {
            public string RoomName;
            public List<Transform> GeneratorSpawns;
            public List<Transform> GasSpawns;
            public Transform EvilBoxSpawn;
            public List<Transform> BrownDrinkSpawns;
            public List<Transform> PotionSpawns;

        }
    }
}
