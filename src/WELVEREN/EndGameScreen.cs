/*
 * Menu subclass that adds no members of its own to Menu.
 */
using UnityEngine;

namespace WELVEREN
{
    public class EndGameScreen : Menu
    {
    }
}
