/*
 * Prompt where the player types a room code. JoinGameWithCode checks only that the text is exactly
 * four characters long. It then closes this prompt and the menu that opened it, asks
 * NetworkManager to join, and shows the loading screen.
 */
using Rewired;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class JoinViaCodePrompt : WELVERENPromptMenu
    {
        [SerializeField] private TMP_InputField roomCode;

        [SerializeField] GeneralLoading_Menu loading_screen;

        WELVERENMenu openedFrom;

        public override void OpenMenu()
        {
            base.OpenMenu();

            // Clears any code left over from the last time the prompt was shown.
            roomCode.SetTextWithoutNotify(string.Empty);
        }

        public void SetMenuThatOpened(WELVERENMenu menu)
        {
            openedFrom = menu;
        }

        public void JoinGameWithCode()
        {
            // Length is the only check: "12a4" passes, while "123" shows an error prompt and
            // closes this prompt without joining.
            if(roomCode.text.Length != 4)
            {
                Prompt.DisplayPrompt("Invalid Input", "The room code must be 4 digits long.", "Ok Daddy", string.Empty, null, null);
                CloseMenu();
            }
            else
            {
                openedFrom?.CloseMenu();
                CloseMenu();

                NetworkManager.instance.JoinRoomCode(roomCode.text);
                loading_screen.Menu.OpenMenu();
                loading_screen.SetStatusText("Searching for code...");
            }
        }
    }
}
