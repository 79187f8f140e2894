/*
 * Fades a Spine SkeletonGraphic's alpha in or out at one unit per second, in the direction
 * Activate chooses.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class SpineGraphicUI : MonoBehaviour
    {
        public SkeletonGraphic graphic;
        public State curState;
        private float alpha;
        Color c;

        public void Activate(bool state)
        {
            // Alpha restarts from the graphic's current alpha, so a fade can reverse midway.
            alpha = graphic.color.a;

            if(state)
            {
                curState = State.active;
            }
            else
            {
                curState = State.inactive;
            }
        }

        private void Update()
        {
            // Once alpha leaves 0..1, updates stop until Activate runs again. Example: at 0.98, a
            // 0.05 s frame gives 1.03, the colour alpha is set to 1, and later frames return here.
            if(alpha > 1 || alpha < 0)
            {
                return;
            }

            switch(curState)
            {
                case State.active:
                    alpha += Time.deltaTime;
                    break;

                case State.inactive:
                    alpha -= Time.deltaTime;
                    break;
            }

            c = graphic.color;
            c.a = alpha;

            if (c.a > 1)
            {
                c.a = 1;
            }
            else if (c.a < 0)
            {
                c.a = 0;
            }

            graphic.color = c;
        }

        public enum State {active, inactive};
    }
}
