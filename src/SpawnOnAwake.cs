/*
 * Instantiates every listed prefab as a child of this object during Awake.
 */
using UnityEngine;

public class SpawnOnAwake : MonoBehaviour
{
    public GameObject[] toSpawn;

    void Awake()
    {
        for (int i = 0; i < toSpawn.Length; i++)
        {
            Instantiate(toSpawn[i], transform);
        }
    }
}
