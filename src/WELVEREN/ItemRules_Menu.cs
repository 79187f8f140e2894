/*
 * Builds and drives the item-rules list: one ItemToggleButton per entry in ItemSpawner's current
 * itemSettings, a name filter, and a selector that applies one spawn rate to every item. The first
 * initialization instantiates the buttons from the prefab under toggleButtonsParent; later ones,
 * including those from ItemSpawner's OnRecievedNetworkSettings, reload the existing buttons by
 * index. Search text goes through SetSearchQuery, which stores it, mirrors it into a label,
 * refilters the buttons and shows the clear button only for a non-empty query.
 */
using Homebrew;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class ItemRules_Menu : MonoBehaviour
    {
        [SerializeField]
        private WELVERENMenu menu;

        [FoldoutAttribute("Setup")]
        [SerializeField]
        private ItemToggleButton toggleButtonPrefab;
        [FoldoutAttribute("Setup")]
        [SerializeField]
        private RectTransform toggleButtonsParent;
        [FoldoutAttribute("Setup")]
        [SerializeField]
        private ItemSpawnRate_ArrowSelection spawnRateSelection;

        [FoldoutAttribute("Debug")]
        [SerializeField]
        private List<ItemToggleButton> itemButtons;

        [SerializeField]
        private TextMeshProUGUI search_text;
        [SerializeField]
        private WELVERENButton clearSearch_button;
        [SerializeField]
        private TMP_InputField search_inputField;

        private string search_query;

        private void Reset()
        {
            menu = GetComponent<WELVERENMenu>();
        }

        private void OnEnable()
        {
            // Clears any previous query on each enable, which also makes every button visible
            // again.
            SetSearchQuery(string.Empty);
            search_text.gameObject.SetActive(false);
            InitializeFromItemSettings();
            ItemSpawner.instance.OnRecievedNetworkSettings += InitializeFromItemSettings;
        }

        private void OnDisable()
        {
            ItemSpawner.instance.OnRecievedNetworkSettings -= InitializeFromItemSettings;
        }

        private void InitializeFromItemSettings()
        {
            if (ItemSpawner.instance == null)
            {
                Debug.LogError("You must have an item spawner instance for this menu to work: " + gameObject.name);
                return;
            }
            
            // An empty list marks the first run; buttons are created once and kept, so reopening
            // the menu reuses them.
            if (itemButtons.Count == 0)
            {
                for (int i = 0; i < ItemSpawner.instance.CurrentSettings.itemSettings.Length; ++i)
                {
                    var button = Instantiate(toggleButtonPrefab, toggleButtonsParent);
                    // Each button gets its index into itemSettings, so list order follows the
                    // settings array.
                    button.LoadSettings(i);
                    itemButtons.Add(button);
                }
                
                // Deactivated only after cloning, so the clones are created active.
                toggleButtonPrefab.gameObject.SetActive(false);
                SetupNavigation();
            }
            else
            {
                // Requires itemButtons to have at least as many entries as itemSettings, since
                // buttons are indexed by settings position.
                for (int i = 0; i < ItemSpawner.instance.CurrentSettings.itemSettings.Length; ++i)
                {
                    itemButtons[i].LoadSettings(i);
                }
            }

            // Shows the static LastSpawnRate, the last rate applied through SetAllItemRates,
            // rather than anything read from the buttons.
            spawnRateSelection.SetSelectionSilent(ItemSpawner.LastSpawnRate);
        }

        private void ApplySearch()
        {
            // Visibility is reset first so an empty query leaves every button shown.
            for (int i = 0; i < itemButtons.Count; ++i)
            {
                itemButtons[i].gameObject.SetActive(true);
            }

            if (string.IsNullOrEmpty(search_query)) return;

            // Case-insensitive substring match: query "Sw" matches an item named "Great Sword"
            // because both are lowercased.
            var adjusted_query = search_query.ToLower();

            for (int i = 0; i < itemButtons.Count; ++i)
            {
                var adjusted_name = itemButtons[i].ItemName.ToLower();
                itemButtons[i].gameObject.SetActive(adjusted_name.Contains(adjusted_query));
            }
        }

        public void SetAllItemRates(ItemSpawner.ItemSpawnRate rate)
        {
            // Stored statically so it outlives this menu and is what InitializeFromItemSettings
            // shows next time.
            ItemSpawner.LastSpawnRate = rate;

            var adjusted_rate = rate;

            for (int i = 0; i < itemButtons.Count; ++i)
            {
                itemButtons[i].SetSpawnRate(adjusted_rate);
            }

            // Called once after every button has its new rate, not per item.
            ItemSpawner.instance.UpdateSerializedJSON();
        }

        public void Search(string search)
        {
            SetSearchQuery(search);
        }

        public void ClearSearch()
        {
            // Clears the input field without raising its change event, then resets the query
            // directly.
            search_inputField.SetTextWithoutNotify(string.Empty);
            SetSearchQuery(string.Empty);
        }

        private void SetSearchQuery(string query)
        {
            search_query = query;
            search_text.text = query;
            ApplySearch();
            clearSearch_button.gameObject.SetActive(!string.IsNullOrEmpty(query));
        }

        private void SetupNavigation()
        {

        }
    }
}
