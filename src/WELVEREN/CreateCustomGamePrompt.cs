/*
 * Prompt that collects a game name and a room-code option, then passes them to NetworkManager to
 * create a custom game. OpenMenu pre-fills the name from the first party member. CreateCustomGame
 * closes this prompt and the menu recorded by SetMenuThatOpened, then shows the loading screen.
 */
using Michsky.UI.Zone;
using Rewired;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class CreateCustomGamePrompt : WELVERENPromptMenu
    {
        [SerializeField] MainPanelManager main_panels;
        [SerializeField] WELVERENMenu customGame_Menu;

        [SerializeField] private TMP_InputField gameName;
        public WELVERENToggle requireRoomCode;

        [SerializeField] GeneralLoading_Menu loading_screen;

        WELVERENMenu openedFrom;

        public override void OpenMenu()
        {
            base.OpenMenu();

            gameName.SetTextWithoutNotify(PartyManager.instance.PartyMembers[0].WELVEREN_Name + "'s Game");
            // Resets the room-code option to off every time the prompt opens.
            requireRoomCode.SetToggleSilent(false);
        }

        public void SetMenuThatOpened(WELVERENMenu menu)
        {
            openedFrom = menu;
        }

        public void CreateCustomGame()
        {
            // openedFrom is null if SetMenuThatOpened was never called; the null-conditional then
            // skips closing it.
            openedFrom?.CloseMenu();
            CloseMenu();

            NetworkManager.instance.CreateCustomGame(gameName.text, requireRoomCode.IsOn);
            loading_screen.Menu.OpenMenu();
            loading_screen.SetStatusText("Creating custom game...");
        }
    }
}
