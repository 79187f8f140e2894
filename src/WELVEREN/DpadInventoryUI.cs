/*
 * Shows the character's inventory as D-pad slots by polling it every frame. Each slot shows its
 * item's icon and the current slot is highlighted. The name label shows the current item's name,
 * or is empty if that slot holds nothing. Update relies on SetCharacter having assigned the
 * character.
 */
using UnityEngine;
using TMPro;
using Homebrew;
using UnityEngine.UI;
using System;

namespace WELVEREN
{
    public class DpadInventoryUI : MonoBehaviour
    {
        [Serializable]
        public class ItemSlot
        {
            public Image background;
            public Image itemSlot;
        }
        /// <summary>
        /// Four entries by default; each pairs a background, which is tinted for the highlight,
        /// with an icon image.
        /// </summary>
        [SerializeField]
        private ItemSlot[] slots = new ItemSlot[4];
        public Color selected = Color.green;

        [SerializeField] private TextMeshProUGUI itemName;
        public Color defaultColor;
        /// <summary>
        /// Remembered so that Reset can restore the highlight after clearing the icons.
        /// </summary>
        private int curHighlight;
        private Character myCharacter;

        public void SetCharacter(Character character) {
            myCharacter = character;
        }

        /// <summary>
        /// Walks the lower of the slot count and InventorySize. With InventorySize 2 and four
        /// slots, slots 2 and 3 keep whatever they showed before.
        /// </summary>
        void Update() {
            for (int i = 0; i < slots.Length && i < myCharacter.inventory.InventorySize; i++) {
                if(i == myCharacter.inventory.currentSlot) {
                    HighlightSlot(i);
                }
                // Every slot is filled from its own item; only the current slot sets the name.
                Item itemAtSlot = myCharacter.inventory.GetItem(i);
                if (itemAtSlot != null) {
                    FillSlot(itemAtSlot.uiSprite, i);
                    if (i == myCharacter.inventory.currentSlot) SetItemName(itemAtSlot.GetWELVERENName());
                } else {
                    FillSlot(null, i);
                    if (i == myCharacter.inventory.currentSlot) SetItemName(string.Empty);
                }
            }
        }

        /// <summary>
        /// A null icon hides the icon image, so an empty slot shows only its background.
        /// </summary>
        public void FillSlot(Sprite icon, int id) {
            slots[id].itemSlot.sprite = icon;
            slots[id].itemSlot.gameObject.SetActive(icon != null);
        }

        /// <summary>
        /// Clears every icon but keeps the last highlighted slot coloured.
        /// </summary>
        public void Reset() {
            for(int i = 0; i < slots.Length; i++) {
                FillSlot(null, i);
            }
            HighlightSlot(curHighlight);
        }

        void ResetColors() {
            for (int i = 0; i < slots.Length; i++) {
                slots[i].background.color = defaultColor;
            }
        }

        void RemoveHighlight(int id) {
            slots[id].background.color = defaultColor;
        }

        /// <summary>
        /// Resets every background first, so at most one slot carries the selected colour.
        /// </summary>
        public void HighlightSlot(int id) {
            ResetColors();
            curHighlight = id;
            slots[id].background.color = selected;
        }

        public void SetItemName(string itemName) {
            this.itemName.text = itemName;
        }
    }
}
