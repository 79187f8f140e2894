/*
 * Keeps a list of item entries and picks one at random, either returning the entry or spawning its
 * prefab over the network for a local creator.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using WELVEREN;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "ItemData", menuName = "Scriptables/ItemData", order = 100)]
public class Item_Data : ScriptableObject
{
    public List<Item_Resources_Data> itemResourceData;

    public Item_Resources_Data GetRandomData()
    {
        // Random.Range with ints excludes the upper bound, so every index from 0 to Count-1 is
        // possible.
        return itemResourceData[Random.Range(0, itemResourceData.Count)];
    }

    public Item SpawnRandomItemFromList(Photon.Realtime.Player creator, Vector3 pos, Quaternion rot)
    {
        // Only the local client spawns, so a remote creator gets null.
        if (!creator.IsLocal) return null;

        return PhotonNetwork.Instantiate(itemResourceData[Random.Range(0, itemResourceData.Count)].prefabPath, pos, rot).GetComponent<Item>();
    }
}
