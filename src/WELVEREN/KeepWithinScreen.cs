/*
 * Clamps a position into the rectangle from (0,0) to the width and height given to Initialize. It
 * reports reaching each edge only on the first call that touches it. Initialize must run first,
 * because until then every bound is zero. Initialize also moves toClamp to the rectangle's center.
 */
using UnityEngine;

namespace WELVEREN
{
    public class KeepWithinScreen : MonoBehaviour
    {
        public RectTransform toClamp;
        private bool atYMin = false;
        private bool atYMax = false;
        private bool atXMin = false;
        private bool atXMax = false;
        private bool recentYMin = false;
        private bool recentYMax = false;
        private bool recentXMin = false;
        private bool recentXMax = false;
        private float xMin = 0.0f;
        private float xMax = 0.0f;
        private float yMin = 0.0f;
        private float yMax = 0.0f;
        private Vector2 center = Vector2.zero;

        public void Initialize(RectTransform rect)
        {
            center.x = rect.rect.width / 2.0f;
            center.y = rect.rect.height / 2.0f;
            // The bounds run from 0 to the full width and height. For a rect 200 wide, x is
            // clamped to 0..200 and center.x is 100.
            xMin = 0.0f; //Not center.x because we're using the anchoredPosition
            xMax = rect.rect.width;
            yMin = 0.0f;
            yMax = rect.rect.height;
            toClamp.anchoredPosition = center;
        }

        //Limit the position of a touch so that it can't go of the screen;
        public Vector2 ClampValue(Vector2 position)
        {
            atXMin = position.x <= xMin;
            
            // Edge latch: the first call at or beyond xMin sets both atXMin and recentXMin. Later
            // calls still at the edge report false. Leaving the edge clears the latch, so the next
            // touch reports true again. The other three edges work the same way.
            if (atXMin && !recentXMin)
            {
                recentXMin = true;
            }
            else if (atXMin && recentXMin)
            {
                atXMin = false;
            }
            else if (!atXMin)
            {
                recentXMin = false;
            }

            atXMax = position.x >= xMax;

            if (atXMax && !recentXMax)
            {
                recentXMax = true;
            }
            else if (atXMax && recentXMax)
            {
                atXMax = false;
            }
            else if (!atXMax)
            {
                recentXMax = false;
            }


            atYMin = position.y <= yMin;

            if (atYMin && !recentYMin)
            {
                recentYMin = true;
            }
            else if (atYMin && recentYMin)
            {
                atYMin = false;
            }
            else if(!atYMin)
            {
                recentYMin = false;
            }

            atYMax = position.y >= yMax;

            if (atYMax && !recentYMax)
            {
                recentYMax = true;
            }
            else if (atYMax && recentYMax)
            {
                atYMax = false;
            }
            else if(!atYMax)
            {
                recentYMax = false;
            }


            // Clamping happens after the edge checks, so the flags reflect the unclamped input.
            position.x = Mathf.Clamp(position.x, xMin, xMax);
            position.y = Mathf.Clamp(position.y, yMin, yMax);

            return position;
        }

        /// <summary>
        /// Each edge query returns the result of the most recent ClampValue call.
        /// </summary>
        public bool XMin()
        {
            return atXMin;
        }

        public bool XMax()
        {
            return atXMax;
        }

        public bool YMin()
        {
            return atYMin;
        }

        public bool YMax()
        {
            return atYMax;
        }

        public Vector2 Center()
        {
            return center;
        }
    }
}
