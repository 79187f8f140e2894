/*
 * Turns the state of one key into two inspector events each frame: while the key is down,
 * holdAction is invoked every frame, and while it is up, releaseAction is invoked every frame. The
 * two flags are reset from the key state at the start of each Update, so nothing carries over
 * between frames.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Michsky.UI.Zone
{
    public class HoldKeyEvent : MonoBehaviour
    {
        [Header("KEY")]
        [SerializeField] public KeyCode hotkey;

        [SerializeField]
        [Header("KEY ACTION")]
        public UnityEvent holdAction;

        [SerializeField] 
        public UnityEvent releaseAction;

        private bool isOn;
        private bool isHolding;

        private void Update()
        {
            // The key state is read once and sets both flags as opposites, so exactly one of the
            // two branches below runs per frame.
            if (Input.GetKey(hotkey)) { isHolding = true; isOn = false; }
            else { isHolding = false; isOn = true; }

            if (isOn && isHolding == false)
            {
                releaseAction.Invoke();
                isHolding = false;
                isOn = false;
            }

            if (!isOn && isHolding == true)
            {
                holdAction.Invoke();
                isHolding = true;
            }
        }
    }
}
