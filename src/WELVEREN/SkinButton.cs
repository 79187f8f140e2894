/*
 * A skin entry locked behind a profile stat threshold. Setup shows or hides the lock overlay.
 * Selecting a locked skin asks SkinSelection to show the requirement; selecting an unlocked one
 * hands this button to SkinSelection.
 */
using Homebrew;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class SkinButton : MonoBehaviour
    {
        public SkinSelection mySelection;

        public ProfileSave.StatId StatId;
        public int StatValueRequired;
        public GameObject lockedStuff;
        public Image skinImage;
        public int skinId;

        /// <summary>
        /// Setup overwrites this flag. Until Setup runs it is false, so the skin behaves as
        /// unlocked.
        /// </summary>
        [Foldout("Debug")][SerializeField] private bool isLocked = false;
        public void Setup(ProfileSave profileSave)
        {
            int currentStat = profileSave.GetStatValue(StatId);
            // The check is inclusive, so a stat equal to the requirement unlocks the skin.
            if (currentStat >= StatValueRequired)
            {
                Unlock();
            }
            else
            {
                Lock();
            }
        }

        public void SelectSkin()
        {
            if (isLocked)
            {
                mySelection.ShowPopup(GetLockedMessage());
            }
            else
            {
                mySelection.SelectSkin(this);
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
            // Underscores in the stat name become spaces. For example, 20 and a stat named, say,
            // Rounds_Played read "Requires: 20 Rounds Played".
            return "Requires: " + StatValueRequired.ToString() + split + StatId.ToString().Replace("_", split);
        }
    }
}
