/*
 * Wraps a Rewired TouchButton with a scale-in/scale-out animation. Activate shows the object and
 * makes the button interactable; Deactivate makes it non-interactable and lets Update shrink it to
 * zero and then hide the object. timer is the shared scale progress (0 = zero scale, 1 = full
 * size) and moves at two units per second. InstantDeactivate skips the shrink.
 */
using Rewired.ComponentControls;
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class WELVERENTouchButton : MonoBehaviour
    {
        public enum State { Active, Inactive }
        public TouchButton touchButton;
        [Foldout("Debug")] [SerializeField] State state;
        /// <summary>
        /// Starts at 1, i.e. full size.
        /// </summary>
        float timer = 1f;

        public void Activate()
        {
            if (state == State.Active)
                return;

            gameObject.SetActive(true);
            touchButton.interactable = true;
            state = State.Active;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling
        /// touchButton from this object.
        /// </summary>
        void Reset()
        {
            touchButton = GetComponent<TouchButton>();
        }

        public void Deactivate()
        {
            if (state == State.Inactive)
                return;

            touchButton.interactable = false;
            state = State.Inactive;
        }

        void Update()
        {
            if(state == State.Active)
            {
                // Growth stops once timer passes 1; from 0 it takes about 0.5 s, and Lerp clamps
                // any overshoot to full scale.
                if (timer <= 1)
                {
                    timer += Time.deltaTime * 2;
                    transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
                }
            }
            else if(state == State.Inactive)
            {
                // Activate during a shrink resumes growing from the current timer value, not from
                // zero.
                timer -= Time.deltaTime * 2;
                transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
                if (timer <= 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void InstantDeactivate()
        {
            // Leaves the object active at zero scale; the next Update pushes timer below zero and
            // deactivates the object.
            transform.localScale = Vector3.zero;
            timer = 0;
            state = State.Inactive;
            touchButton.interactable = false;
        }
    }
}
