/*
 * Opens the pause menu for one party member, setting the cursor to that member and choosing
 * between the first panel and the gamepad controls panel. Members whose GameId is not 0 are
 * limited to the gamepad controls panel and its button.
 */
using Michsky.UI.Zone;
using Rewired;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Handles the pause menu in the game, and acts as a parent for the sub-menus (Gamepad Controls, Settings, Save/Load)
    /// </summary>
    public class Pause_Menu : MonoBehaviour
    {
        public WELVERENMenu WELVERENMenu => panelManager;
        [SerializeField] private MainPanelManager panelManager;
        [SerializeField] private WELVERENCursor cursor;
        [SerializeField]
        private int gamepadControlsMenu_id = 2;

        public void OpenForPartyMember(PartyMember member)
        {
            cursor.SetPartyMember(member);

            // Gamepad controls open for any member with GameId above 0, or for member 0 when their
            // last used controller is a joystick. openOnEnable is set before OpenMenu so the menu
            // opens on that panel.
            if(member.GameId > 0 || member.RewiredPlayer.controllers.GetLastActiveController().type == ControllerType.Joystick)
            {
                panelManager.openOnEnable = gamepadControlsMenu_id;
                panelManager.OpenMenu();
                panelManager.panels[gamepadControlsMenu_id].GetComponent<GamepadControls_Menu>().OpenForPartyMember(member);
            }
            else { panelManager.openOnEnable = 0; panelManager.OpenMenu(); }

            if (member.GameId != 0)
            {
                for (int i = 0; i < panelManager.panel_buttons.Count; i++)
                {
                    panelManager.panel_buttons[i].gameObject.SetActive(gamepadControlsMenu_id == i);
                }
                for (int i = 0; i < panelManager.panels.Count; i++)
                {
                    panelManager.panels[i].gameObject.SetActive(gamepadControlsMenu_id == i);
                }
            }
        }
    }
}
