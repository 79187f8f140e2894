/*
 * Runs the tablet's menu screen for the character that opened it, showing one WELVERENMenu at a
 * time. Open binds the UI camera and cursor only for the local owner and shows menu 0. Each frame,
 * the drop-down control returns to menu 0, and a no-wifi screen covers the tablet while the router
 * is off.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class TabletHUD : MonoBehaviour
    {
        [SerializeField, Foldout("Debug", false)] private Character tablet_user;
        
        [SerializeField, Foldout("Menus", false)] private WELVERENMenu[] menus;
        [SerializeField] private Canvas canvas;
        [SerializeField] private GameObject wifiDeadScreen;

        [SerializeField, Foldout("Menus", false)] private WELVERENMenu homeMenu;

        [SerializeField] private WELVERENCursor cursor;

        public bool AtHomeScreen()
        {
            return homeMenu.IsOpen;
        }

        /// <summary>
        /// tablet_user is set even for non-owners, but the HUD is shown only when the character's
        /// PhotonView is local.
        /// </summary>
        public void Open(Character character)
        {
            tablet_user = character;

            if (!character.phoView.IsMine) return;

            canvas.worldCamera = character.cameras.UICam;

            gameObject.SetActive(true);

            cursor.SetPartyMember(character.LinkedPartyMember);

            OpenMenu(0);
        }

        void Update()
        {
            // Reads tablet_user, so Open must have run; pressing drop-down anywhere but the home
            // menu reopens menu 0.
            if (tablet_user.controls.dropDown)
            {
                if (!AtHomeScreen())
                {
                    OpenMenu(0);
                }
            }

            wifiDeadScreen.gameObject.SetActive(!Router.WifiIsOn);
        }

        public void Close()
        {
            CloseAll();
            gameObject.SetActive(false);
        }

        void CloseAll()
        {
            for (int i = 0; i < menus.Length; i++)
            {
                menus[i].CloseMenu();
            }
        }

        /// <summary>
        /// Closes whichever menus are open before opening menus[id], so only one stays open.
        /// </summary>
        public void OpenMenu(int id)
        {
            for (int i = 0; i < menus.Length; i++)
            {
                if (menus[i].IsOpen)
                {
                    menus[i].CloseMenu();
                }
            }
            
            menus[id].OpenMenu();
        }
    }

}
