/*
 * Switches a two-option dropdown whenever player 0 or player 1 presses LeaveGame.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ListenForBack : MonoBehaviour
{
    public Dropdown dropDown;

    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("LeaveGame") ||
            ReInput.players.GetPlayer(1).GetButtonDown("LeaveGame"))
        {
            // (value + 1) % 2 maps 0 to 1 and 1 to 0.
            dropDown.value = (dropDown.value + 1) % 2;
        }
    }
}
