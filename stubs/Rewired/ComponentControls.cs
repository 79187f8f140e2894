// Stand-in for Rewired's touch controls (Rewired.ComponentControls): components that keep what the code sets; a touch on a button holds its target action for its player.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.ComponentControls
{
    public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public int playerId;
        public string targetAction;
        private bool pressed;

        public bool interactable { get; set; } = true;

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = interactable;
            if (pressed) ReInput.PressButton(playerId, targetAction, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // The press is let go after the next sample, so even a tap within one frame is seen.
            if (pressed) ReInput.PressButton(playerId, targetAction);
            pressed = false;
        }
    }

    public class TouchJoystick : MonoBehaviour
    {
        public bool snapStickToTouch { get; set; } = true;
    }
}
