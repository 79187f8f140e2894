/*
 * Menu subclass with an empty body, adding nothing to Menu.
 */
using Rewired;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class PasswordPromptScreen : Menu
    {
    }
}
