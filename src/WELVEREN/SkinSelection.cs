/*
 * A selection panel with separate skin, hat and glasses menus. It holds the skin buttons, passes a
 * profile to each, shows their popup messages and closes itself when one is selected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class SkinSelection : MonoBehaviour
    {
        public TextPopup popup;
        public List<SkinButton> skins;
        public GameObject skinsMenu, hatsMenu, glassesMenu;

        /// <summary>
        /// Editor context-menu action that replaces the list with every SkinButton beneath this
        /// object, inactive ones included.
        /// </summary>
        [ContextMenu("FindButtons")]
        public void FindButtons()
        {
            SkinButton[] list = GetComponentsInChildren<SkinButton>(true);
            skins = new List<SkinButton>();
            for (int i = 0; i < list.Length; i++)
            {
                skins.Add(list[i]);
            }
        }

        public void Open(int id)
        {
            // For example, id 1 shows only the hats menu. An id outside 0 to 2 hides all three
            // menus but still opens the panel.
            skinsMenu.gameObject.SetActive(id == 0);
            hatsMenu.gameObject.SetActive(id == 1);
            glassesMenu.gameObject.SetActive(id == 2);
            this.gameObject.SetActive(true);
        }

        public void SetupButtons(ProfileSave profileSave)
        {
            for (int i = 0; i < skins.Count; i++)
            {
                skins[i].Setup(profileSave);
            }
        }

        public void ShowPopup(string message)
        {
            popup.ShowPopup(message);
        }

        public void SelectSkin(SkinButton skinButton)
        {
            // The chosen button is not used here; selecting a skin only closes the panel.
            this.gameObject.SetActive(false);
        }
    }
}
