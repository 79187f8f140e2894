/*
 * One skin cell in a customization grid. Setup binds it to a skin and a character type and sets
 * the icon. SetPlayerViewing needs Setup first, because it reads the stored skin. It then shows
 * the locked and equipped markers and the tooltip for one party member. IsLocked reads the lock
 * overlay's active state, so it reflects the last SetPlayerViewing call.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public class Customization_Button : MonoBehaviour
    {
        public WELVERENButton WELVERENButton;
        [SerializeField] private Image icon;
        [SerializeField] private Image iconLocked;
        [SerializeField] private GameObject lockedStuff;
        [SerializeField] private GameObject equipped;
        [SerializeField, Header("Debug")] private Skin_Data data;
        [SerializeField] private PartyMember viewer;
        [SerializeField] private CharacterType type;
        public bool IsLocked { get { return lockedStuff.gameObject.activeSelf; } }
        public Skin_Data SkinData { get { return data; } }
        public CharacterType CharacterType { get { return type; } }
        public void Setup(Skin_Data data, CharacterType type)
        {
            this.type = type;
            this.data = data;
            Sprite skinIcon = data.Icon;
            // A skin without a sprite hides the normal icon. The locked icon gets the same sprite
            // but its enabled state is left as it is.
            icon.enabled = (skinIcon != null);
            icon.sprite = skinIcon;
            iconLocked.sprite = skinIcon;
        }
        public void SetPlayerViewing(PartyMember viewer)
        {
            this.viewer = viewer;
            bool isEquipped = data.IsEquipped(viewer, type);
            bool isUnlocked = data.IsUnlocked(viewer);
            // Whether the skin is locked or equipped depends on the viewer, so the same cell looks
            // different for each party member.
            lockedStuff.gameObject.SetActive(!isUnlocked);
            equipped.gameObject.SetActive(isEquipped);

            // Button tooltip
            WELVERENButton.TooltipTitle = isUnlocked ? data.skinDisplayName : "???";
            // A locked skin hides its name behind "???" and shows how to unlock it instead of its
            // description.
            WELVERENButton.TooltipDescription = isUnlocked ? data.skinDescription : data.UnlockDescription;
        }


    }
}
