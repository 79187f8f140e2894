using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Serializable container for the per-item spawn settings used by ItemSpawner.
    /// </summary>
    [System.Serializable]
    public class ItemSettings_JSON
    {
        public ItemSpawner.ItemSettings[] itemSettings;

        /// <summary>
        /// Slots start null. ItemSpawner fills one per master-list entry, in the same order.
        /// </summary>
        public ItemSettings_JSON(int size)
        {
            itemSettings = new ItemSpawner.ItemSettings[size];
        }
    }
}
