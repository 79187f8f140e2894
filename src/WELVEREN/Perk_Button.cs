/*
 * Binds one perk to a button. Setup stores the perk data, icon sprites and title, and
 * SetPlayerViewing must come after it because it reads that data. SetPlayerViewing then sets the
 * locked and equipped markers and the tooltip text for one party member.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class Perk_Button : MonoBehaviour
    {
        public WELVERENButton WELVERENButton;
        [SerializeField] private TextMeshProUGUI displayName;
        [SerializeField] private Image icon;
        [SerializeField] private Image iconLocked;
        [SerializeField] private GameObject lockedStuff;

        [SerializeField] private GameObject equipped;

        [SerializeField, Header("Debug")] private Perk_Data data;
        [SerializeField] private PartyMember viewer;
        [SerializeField] private CharacterType type;

        /// <summary>
        /// Reflects the last SetPlayerViewing call, since that is where the locked objects are
        /// toggled.
        /// </summary>
        public bool IsLocked => lockedStuff.gameObject.activeSelf;
        public Perk_Data PerkData => data;
        public CharacterType CharacterType => type;

        public void Setup(Perk_Data data, CharacterType type)
        {
            this.type = type;
            this.data = data;
            Sprite sprite = Resources.Load<Sprite>(data.PerkIconPath);
            icon.sprite = sprite;
            iconLocked.sprite = sprite;
            if (displayName != null)
            {
                displayName.text = data.PerkName;
            }
            WELVERENButton.TooltipTitle = data.PerkName;
        }

        public void SetPlayerViewing(Perk_List list, PartyMember viewer)
        {
            this.viewer = viewer;
            bool is_equipped = data.IsEquipped(list, viewer, type);
            bool unlocked = data.IsUnlocked(viewer);

            lockedStuff.gameObject.SetActive(!unlocked);
            equipped.gameObject.SetActive(is_equipped);
            // Locked perks describe how to unlock them rather than what they do.
            WELVERENButton.TooltipDescription = (unlocked) ? data.PerkDescription : data.UnlockDescription;
        }
    }
}
