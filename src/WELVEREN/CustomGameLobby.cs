/*
 * Lobby variant that inherits all of GameLobby's behaviour and adds nothing.
 */
using UnityEngine;

namespace WELVEREN
{
    public class CustomGameLobby : GameLobby
    {
    }
}
