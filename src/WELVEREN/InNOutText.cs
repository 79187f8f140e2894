/*
 * Makes a Text element pulse: alpha fades from 0 to 1 over 1/speed seconds, then back to 0, and
 * repeats. OnEnable restarts from fully transparent at the start of a fade-in.
 */
using 

UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class InNOutText : MonoBehaviour
    {
        public Text textBox;
        public float speed = 1f;

        private enum State {In, Out}
        private State state;
        private float timer;
        private Color c;

        void Update()
        {
            c = textBox.color;
            // e.g., speed 2 makes each half of the cycle last 0.5 s; any overshoot past 1 is
            // dropped when the timer goes back to 0, and Mathf.Lerp clamps the alpha.
            timer += Time.deltaTime * speed;

            if(state == State.In)
            {
                c.a = Mathf.Lerp(0, 1, timer);
                if(timer >= 1)
                {
                    timer = 0f;
                    state = State.Out;
                }
            }
            else if(state == State.Out)
            {
                c.a = Mathf.Lerp(1, 0, timer);
                if (timer >= 1)
                {
                    timer = 0f;
                    state = State.In;
                }
            }
            textBox.color = c;
        }

        private void OnEnable()
        {
            timer = 0f;
            state = State.In;
            c = textBox.color;
            c.a = 0;
            textBox.color = c;
        }
    }
}
