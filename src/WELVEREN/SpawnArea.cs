/*
 * Spawns random items from an Item_Data set at random points inside this object's BoxCollider. It
 * does this on Start, or when SpawnItem is called.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    [RequireComponent(typeof(BoxCollider))]
    public class SpawnArea : MonoBehaviour
    {
        public int spawnAmount = 1;
        public bool spawnOnStart = true;
        [Foldout("Setup", true)]
        [Help("Spawn area must respect unity rotation vectors to spawn items with correct rotation \n (X - Right, Y - Up, Z - Forward)", HelpAttribute.HelpMessageType.Info)]
        public Item_Data possibleSpawns;

        BoxCollider boxCollider;

        void Start()
        {
            if (spawnOnStart)
            {
                SpawnItem();
            }
        }

        /// <summary>
        /// Spawns spawnAmount items. Each gets its own random point and a random yaw of -30 to 30
        /// degrees about world Y, applied on top of this object's rotation.
        /// </summary>
        public void SpawnItem(bool forced = false)
        {
            boxCollider = GetComponent<BoxCollider>();

            for (int i = 0; i < spawnAmount; i++)
            {
                // Collider bounds are world-space and axis-aligned, so a rotated box yields points
                // from its enclosing box.
                Vector3 spawnPos = ExtensionMethods.GetRandomPointInBounds(boxCollider.bounds);
                Quaternion randomRotation = Quaternion.Euler(0, Random.Range(-30f, 30f), 0) * transform.rotation;
                ItemSpawner.SpawnRandomItem(spawnPos, randomRotation, possibleSpawns);
            }
        }
    }
}
