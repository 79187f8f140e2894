/*
 * Profile screen entry that shows either a skin or a perk as a title, a description and an icon,
 * with an UpdateButton overload for each data type. A null entry hides the button and any other
 * entry shows it. Setup is an editor context-menu helper that finds the labels and the image by
 * child name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace WELVEREN
{
    public class ProfileScreenButton : MonoBehaviour
    {
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI detailText;
    
        public Image buttonIcon;

        [ContextMenu("Setup")]
        public void Setup()
        {
            // Looks up the children named "Perk Title", "ButtonDetail" and "Image" anywhere below
            // this transform.
            titleText = transform.GetChildRecursivly("Perk Title").GetComponent<TextMeshProUGUI>();
            detailText = transform.GetChildRecursivly("ButtonDetail").GetComponent<TextMeshProUGUI>();
            buttonIcon = transform.GetChildRecursivly("Image").GetComponent<Image>();
        }

        public void UpdateButton(Skin_Data skin_data)
        {
            UpdateButtonVisual(skin_data);
        }

        private void UpdateButtonVisual(Skin_Data skin_Data)
        {
            // Null hides the whole button and leaves the old text and icon in place.
            if(skin_Data == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            titleText.text = skin_Data.skinDisplayName;
            detailText.text = skin_Data.skinDescription;
            // Skins carry their sprite directly, so no loading is needed.
            buttonIcon.sprite = skin_Data.Icon;
        }

        private void UpdateButtonVisual(Perk_Data perk_Data)
        {
            if(perk_Data == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            titleText.text = perk_Data.PerkName;
            detailText.text = perk_Data.PerkDescription;
            // Perk icons are loaded from Resources by path on every update.
            buttonIcon.sprite = Resources.Load<Sprite>(perk_Data.PerkIconPath);
        }

        public void UpdateButton(Perk_Data perk_data)
        {
            UpdateButtonVisual(perk_data);
        }
    }
}
