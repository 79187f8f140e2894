// Stand-in for Rewired's touch controls (Rewired.ComponentControls): components that keep what the code sets.
using UnityEngine;

namespace Rewired.ComponentControls
{
    public class TouchButton : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class TouchJoystick : MonoBehaviour
    {
        public bool snapStickToTouch { get; set; } = true;
    }
}
