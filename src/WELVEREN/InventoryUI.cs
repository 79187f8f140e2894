/*
 * Mirrors a character's inventory into a fixed list of slot widgets. Slot contents and colours
 * refresh when the inventory raises onInventoryUpdated. The current item's text and each slot's
 * control sprite are refreshed every frame in Update. SetCharacter moves the subscription from the
 * old character's inventory to the new one.
 */
using Homebrew;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
namespace WELVEREN {
    public class InventoryUI : MonoBehaviour {
        [SerializeField] List<InventorySlotUI> inventorySlotUIList = new List<InventorySlotUI>();
        public InventorySlotUI inventorySlotUIPrefab;

        [SerializeField] TextMeshProUGUI itemText;
        int heldItemsLength;

        /// <summary>
        /// When set in the inspector, Start binds to its character. Otherwise another caller must
        /// use SetCharacter.
        /// </summary>
        [FoldoutAttribute("Optional", false), SerializeField]
        CharacterUI myCharacterUI;

        Character myCharacter;

        /// <summary>
        /// Start runs after other components' Awake, so CharacterUI.Character is expected to be set
        /// by then.
        /// </summary>
        void Start() {
            if (myCharacterUI != null)//If we aren't attached to the character
                SetCharacter(myCharacterUI.Character);
        }

        /// <summary>
        /// Polls the current item text every frame because it is not tied to the inventory event.
        /// </summary>
        private void Update() {
            if (!myCharacter) {
                return;
            }
            if (myCharacter.inventory.curItem != null) {
                itemText.text = myCharacter.inventory.curItem.GetUIText();
            } else {
                itemText.text = string.Empty;
            }
            for (int i = 0; i < inventorySlotUIList.Count; i++) {
                inventorySlotUIList[i].ControlSprite.SetCharacter(myCharacter);
            }
        }

        /// <summary>
        /// Unsubscribing the old inventory first stops its updates from redrawing this UI. The
        /// immediate UpdateSlots means the new character is shown without waiting for an event.
        /// </summary>
        public void SetCharacter(Character myCharacter) {
            if (this.myCharacter != null) {
                this.myCharacter.inventory.onInventoryUpdated -= UpdateSlots;
            }
            this.myCharacter = myCharacter;
            myCharacter.inventory.onInventoryUpdated += UpdateSlots;
            UpdateSlots();
        }
        /// <summary>
        /// Without this, the inventory's event would keep a reference to this destroyed component.
        /// </summary>
        private void OnDestroy() {
            if (myCharacter != null)
                myCharacter.inventory.onInventoryUpdated -= UpdateSlots;
        }

        /// <summary>
        /// Activates and fills slots up to the lower of InventorySize and the widget count. With
        /// InventorySize 3 and five widgets, widgets 0 to 2 are updated and 3 to 4 are not touched.
        /// </summary>
        public void UpdateSlots() {
            if (!myCharacter) {
                return;
            }
            heldItemsLength = myCharacter.inventory.InventorySize;
            // heldItemsLength is taken from InventorySize on every call, so a change in inventory
            // size is picked up on the next update.
            for (int i = 0; i < heldItemsLength && i < inventorySlotUIList.Count ; i++) {

                inventorySlotUIList[i].Activate();
                inventorySlotUIList[i].controlImage.SetCharacter(myCharacter);
                Item heldItem = myCharacter.inventory.GetHeldItem(i);
                if (heldItem != null) {
                    inventorySlotUIList[i].SetItem(heldItem);
                } else {
                    inventorySlotUIList[i].SetItem(null);
                }

                // Only the current slot gets the Active colour, and every other filled slot is set
                // Inactive.
                if (i == myCharacter.inventory.currentSlot) {
                    inventorySlotUIList[i].SetSlotColor(InventorySlotUI.SlotColor.Active);
                } else {
                    inventorySlotUIList[i].SetSlotColor(InventorySlotUI.SlotColor.Inactive);
                }
            }
        }
    }
}
