/*
 * Menu subclass that adds no fields or methods to Menu.
 */
using Michsky.UI.Zone;
using Rewired;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WELVEREN
{
    public class RewardsScreen : Menu
    {
    }
}
