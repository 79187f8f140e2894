/*
 * Shows a joystick binding as an icon instead of text. Setup hides the icon when the action has no
 * binding; otherwise it looks up a sprite from the element name and the controller.
 */
namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Rewired;
    using UnityEngine.EventSystems;

    public class WELVERENJoystickControl : WELVERENCustomControl
    {
        [SerializeField] private Image control_icon;
        public override void Setup(ActionElementMap elementMap, Controller c)
        {
            if (elementMap == null)
            {
                control_icon.enabled = false;
                return;
            }
            // The icon is turned back on here because an earlier call with no binding may have
            // hidden it.
            control_icon.enabled = true;
            control_icon.sprite = KeyToSpriteMap.GetSprite(elementMap.elementIdentifierName, c);
        }
    }
}
