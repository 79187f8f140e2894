/*
 * Sets the cursor each frame from the game state and the first party member's input: free and
 * visible in menus for a mouse user, locked and hidden for a controller user, and locked and
 * hidden in any state other than menus or in-game.
 */
using UnityEngine;

namespace WELVEREN
{
    public class CursorHandler : MonoBehaviour
    {
        void Update()
        {
            // There is no input to judge until a party member exists.
            if (PartyManager.instance.PartyMembers.Count == 0)
                return;

            if (WELVEREN.GameManager.instance.GetGameState() == WELVEREN.GameManager.GameState.Menus)
            {
                if (!PartyManager.instance.PartyMembers[0].UsingController() )
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }
            else
            {
                // In game, the cursor is left as it was last set elsewhere.
                if(GameManager.instance.GetGameState() != GameManager.GameState.InGame)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }
        }
    }

}
