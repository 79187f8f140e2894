/*
 * Displays one inventory slot: an icon tinted by active or inactive colour and a control prompt.
 * SetItem remembers the item last shown and skips work when it is given the same one again. An
 * item with no inventory icon gets a placeholder sprite.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


namespace WELVEREN
{
    public class InventorySlotUI : MonoBehaviour
    {
        public enum SlotColor
        {
            Active,
            Inactive
        }
        public Color activeColor;
        public Color inactiveColor;
        public GameControlSprite ControlSprite { get { return controlSprite; } }
        [SerializeField] Sprite missingSprite;
        [SerializeField] Color nullColor;
        public TextMeshProUGUI itemName;
        public Image slotImage;
        public GameControlSprite controlImage;
        [SerializeField] GameControlSprite controlSprite;
        public Image iconImage;
        CharacterUI characterUI;
        /// <summary>
        /// Starts empty. The parent CharacterUI found here is required: without it, SetItem returns
        /// before doing anything.
        /// </summary>
        private void Awake() {
            itemName.text = string.Empty;
            iconImage.sprite = null;
            iconImage.enabled = false;
            characterUI = GetComponentInParent<CharacterUI>();
        }
        private void SetItemName(string newName) {
        }

        private void SetItemIcon(Sprite icon) {
            iconImage.sprite = icon;
            iconImage.enabled = icon != null;
        }

        /// <summary>
        /// Keeps the slot visibly filled when an item has no InventoryIcon.
        /// </summary>
        private void SetItemIconMissing() {
            iconImage.sprite = missingSprite;
            iconImage.enabled = true;
        }

        public void Activate() {
            gameObject.SetActive(true);
            slotImage.gameObject.SetActive(true);
        }
        /// <summary>
        /// The slot background and the icon always get the same tint.
        /// </summary>
        public void SetSlotColor(SlotColor slotColor) {
            switch (slotColor) {
                case SlotColor.Active:
                    slotImage.color = activeColor;
                    iconImage.color = activeColor;
                    break;
                case SlotColor.Inactive:
                    slotImage.color = inactiveColor;
                    iconImage.color = inactiveColor;
                    break;
            }
        }

        /// <summary>
        /// Item last passed to SetItem, compared on the next call.
        /// </summary>
        Item i;
        /// <summary>
        /// The control prompt check runs before the same-item early return, so it is applied even
        /// on repeated calls.
        /// </summary>
        public void SetItem(Item i) {
            if (!characterUI) {
                return;
            }
            if (!characterUI.Character) {
                return;
            }
            // With a maximum inventory size of 0 or 1, there is no slot switching to prompt for,
            // so the control image is hidden.
            if (controlImage.enabled && characterUI.Character.inventory.GetMaxSize() <= 1) {
                controlImage.gameObject.SetActive(false);
            }
            // A null item after a null item also returns here, leaving the slot empty.
            if (i == this.i) {
                return;
            }
            this.i = i;
            if (i != null) {
                SetItemName(i.GetWELVERENName());
                if (i.InventoryIcon != null) {
                    SetItemIcon(i.InventoryIcon);
                } else {
                    SetItemIconMissing();
                }
            } else {
                SetItemName(string.Empty);
                SetItemIcon(null);
            }
        }
    }
}
