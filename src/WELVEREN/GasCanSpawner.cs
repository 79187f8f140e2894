/*
 * Lets the master client place up to toSpawn gas cans at random points, drawn without replacement
 * from possibleSpawnPoints. The spawned flag allows only one run.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class GasCanSpawner : MonoBehaviour
    {
        public List<Transform> possibleSpawnPoints;

        public Item_Resources_Data GasCanData => gasCanData;
        
        [SerializeField] private int toSpawn = 3;
        [SerializeField] private Item_Resources_Data gasCanData;

        private bool spawned;
        
        public void SpawnGasCans()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            if (spawned)
            {
                Debug.LogError("Error. Gas cans have already been spawned for Daddys Nightmare");
                return;
            }

            spawned = true;

            // Both toSpawn and the point list are used up as cans spawn. The loop stops quietly
            // when either reaches zero, so there may be fewer cans than asked.
            while (toSpawn > 0 && possibleSpawnPoints.Count > 0)
            {
                int i = Random.Range(0, possibleSpawnPoints.Count);
                Transform spawn_point = possibleSpawnPoints[i];
                possibleSpawnPoints.RemoveAt(i);
                PhotonNetwork.Instantiate(gasCanData.prefabPath, spawn_point.position, spawn_point.rotation);
                toSpawn--;
            }
        }
    }
}
