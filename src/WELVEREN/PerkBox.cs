/*
 * Groups perk buttons, passes a profile to each so it can set its own locked state, and shows
 * popup messages on their behalf.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class PerkBox : MonoBehaviour
    {
        public List<PerkButton> perkButtons;
        public TextPopup popup;

        public void SetupButtons(ProfileSave profileSave)
        {
            for (int i = 0; i < perkButtons.Count; i++)
            {
                perkButtons[i].Setup(profileSave);
            }
        }

        public void ShowPopup(string message)
        {
            popup.ShowPopup(message);
        }
    }
}
