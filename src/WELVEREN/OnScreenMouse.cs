/*
 * Moves a virtual cursor from a character's look input when it uses keyboard or joystick, keeping
 * it inside the clamp area. Set must run before the first Update, which reads the character's
 * controls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class OnScreenMouse : MonoBehaviour
    {
        public RectTransform fakeMouse;
        public Image myImage;

        public KeepWithinScreen screenClamp;

        Character myCharacter;

        /// <summary>
        /// The look axis times this is the move in units per frame; an axis of 0.5 moves 5.
        /// </summary>
        float speedFactor = 10.0f;

        Vector2 targetPos;

        public void Set(Character myCharacter)
        {
            this.myCharacter = myCharacter;
            this.targetPos = this.screenClamp.Center();
        }


        private void Update()
        {
            var type = myCharacter.controls.GetControlType();

            if(type == Controls.Type.Keyboard || type == Controls.Type.Joystick)
            {
                targetPos.x += myCharacter.controls.lookHorizontal * speedFactor;
                targetPos.y += myCharacter.controls.lookVertical * speedFactor;
                targetPos = screenClamp.ClampValue(targetPos);
                fakeMouse.anchoredPosition = targetPos;
            }
        }

        /// <summary>
        /// Puts both the tracked target and the cursor back at the clamp centre.
        /// </summary>
        public void Center()
        {
            targetPos = screenClamp.Center();
            fakeMouse.anchoredPosition = screenClamp.Center();
        }

        public void SetToWorldPosition(Vector3 worldPos)
        {
        }

        public void SetToTouch(Vector2 position)
        {
        }
    }
}
