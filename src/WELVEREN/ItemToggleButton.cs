/*
 * Button for one item in the item-spawn settings. It tracks a global item id and shows that item's
 * icon, name and current spawn rate, the rate as a color plus an off icon. All data comes from the
 * ItemSpawner singleton, whose CurrentSettings are indexed by the same id. LoadSettings must run
 * first, because the other members read settings using globalId, which starts at -1. Rate changes
 * go through the spawner and then refresh the visuals. The static PlaySound sets an audio switch
 * for the rate before playing the intensity sound, and the spawn-rate arrow selector also calls
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Rewired;

namespace WELVEREN
{
    public class ItemToggleButton : MonoBehaviour
    {
        /// <summary>
        /// Name of the sound switch group that PlaySound sets.
        /// </summary>
        private static string itemIntensity = "ITEM_INTENSITY";

        [SerializeField]
        private WELVERENButton button;
        [SerializeField]
        private Image itemIcon;
        [SerializeField]
        private Image spawnRateColor;
        [SerializeField]
        private Image offIcon;
        [SerializeField]
        private TextMeshProUGUI itemName;

        [Header("Debug")]
        [SerializeField]
        private Item_Resources_Data linkedData;

        /// <summary>
        /// -1 means no item is loaded yet. LoadSettings compares against this value to skip
        /// reloading the icon.
        /// </summary>
        private int globalId = -1;


        /// <summary>
        /// Called when the settings have switched to another gamemode.
        /// </summary>
        public void LoadSettings(int globalItemId)
        {
            // Fetches the data and icon again only when the id changes. The name and rate are read
            // again on every call, since they come from the current game mode's settings.
            if (globalId != globalItemId)
            {
                globalId = globalItemId;
                linkedData = ItemSpawner.instance.GetData(globalItemId);
                itemIcon.sprite = linkedData.icon;
            }

            itemName.text = ItemSpawner.instance.CurrentSettings.itemSettings[globalId].itemName;
            var spawnRate = ItemSpawner.instance.CurrentSettings.itemSettings[globalId].spawnRate;
            UpdateSpawnRateColors(spawnRate);
        }

        void UpdateSpawnRateColors(ItemSpawner.ItemSpawnRate spawnRate)
        {
            // The off icon shows only for Off. Every rate also tints the color image from the
            // spawner's Colors, indexed by the enum value.
            offIcon.enabled = spawnRate == ItemSpawner.ItemSpawnRate.Off;
            spawnRateColor.color = ItemSpawner.instance.Colors[(int)spawnRate];
        }

        public string ItemName
        {
            get
            {
                // Reads the name from the current settings on each access, so it follows game-mode
                // changes.
                return ItemSpawner.instance.CurrentSettings.itemSettings[globalId].itemName;
            }
        }

        private void Update()
        {


        }

        public static void PlaySound(ItemSpawner.ItemSpawnRate spawnRate)
        {
            // Each of the four rates maps to a switch value before the shared sound plays. Any
            // other rate leaves the switch as it was but still plays the sound.
            if (spawnRate == ItemSpawner.ItemSpawnRate.Off)
            {
                SoundManager.SetSwitch(itemIntensity, "Cancel");
            }
            else if (spawnRate == ItemSpawner.ItemSpawnRate.High)
            {
                SoundManager.SetSwitch(itemIntensity, "Red");
            }
            else if (spawnRate == ItemSpawner.ItemSpawnRate.Low)
            {
                SoundManager.SetSwitch(itemIntensity, "Yellow");
            }
            else if (spawnRate == ItemSpawner.ItemSpawnRate.Medium)
            {
                SoundManager.SetSwitch(itemIntensity, "Green");
            }

            SoundManager.PlaySound("Item_Intensity");
        }

        public void SetSpawnRate(ItemSpawner.ItemSpawnRate spawnRate)
        {
            // Stores the new rate through the spawner and refreshes the visuals without a sound,
            // unlike ToggleSpawnRate.
            ItemSpawner.instance.SetSpawnRate(globalId, spawnRate, false);
            UpdateSpawnRateColors(spawnRate);
        }

        public void ToggleSpawnRate()
        {
            // The spawner chooses the next rate and returns it, and the visuals and sound both
            // follow that returned value.
            var spawnRate = ItemSpawner.instance.ToggleSpawnRate(globalId);
            UpdateSpawnRateColors(spawnRate);
            PlaySound(spawnRate);
        }
    }
}
