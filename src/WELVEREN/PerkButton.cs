/*
 * A perk entry that unlocks when a profile stat reaches a required value. Setup compares the stat
 * and shows or hides the lock overlay. Selecting a locked perk asks its PerkBox to show the
 * requirement text; selecting an unlocked one takes no action.
 */
using Homebrew;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PerkButton : MonoBehaviour
    {
        public PerkBox myBox;

        public ProfileSave.StatId StatId;
        public int StatValueRequired;
        public int PerkId;
        public GameObject lockedStuff;

        public Image perkImage;

        [Foldout("Perk Info")]
        public Sprite perkIcon;
        [Foldout("Perk Info")]
        public string perkName;
        [Foldout("Perk Info")][TextArea]
        public string perkDescription;

        /// <summary>
        /// Serialized so it shows under Debug; Setup overwrites it.
        /// </summary>
        [Foldout("Debug")][SerializeField] private bool isLocked = false;
        public void Setup(ProfileSave profileSave)
        {
            int currentStat = profileSave.GetStatValue(StatId);
            // The requirement is inclusive, so a stat of 10 with 10 required unlocks the perk.
            if (currentStat >= StatValueRequired)
            {
                Unlock();
            }
            else
            {
                Lock();
            }
        }

        public void SelectPerk()
        {
            if (isLocked)
            {
                myBox.ShowPopup(GetLockedMessage());
            }
        }

        private void Lock()
        {
            isLocked = true;
            lockedStuff.gameObject.SetActive(true);
        }

        private void Unlock()
        {
            isLocked = false;
            lockedStuff.gameObject.SetActive(false);
        }

        private string GetLockedMessage()
        {
            string split = " ";
            // Underscores in the stat name become spaces. For example, a requirement of 5 and a
            // stat named, say, Games_Won give "Requires: 5 Games Won".
            return "Requires: " + StatValueRequired.ToString() + split + StatId.ToString().Replace("_", split);
        }
    }
}
