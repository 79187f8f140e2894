/*
 * Base for objects that cap how high a flood can rise, each exposing a max water point and a
 * Broken test that defaults to false. The flood water is assigned through SetFloodWater, and the
 * nested comparer orders limiters by the world height of their max points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WELVEREN
{
    public class FloodLimiter : MonoBehaviour
    {
        [Homebrew.Foldout("Setup")]
        [SerializeField] Transform maxWaterPointIfBroken;

        [SerializeField]
        [Header("Debug")]
        protected FloodWater linkedFloodWater;

        public void SetFloodWater(FloodWater linkedFloodWater)
        {
            this.linkedFloodWater = linkedFloodWater;
        }

        public Transform MaxWaterPoint { get { return maxWaterPointIfBroken; } }

        public virtual bool Broken()
        {
            return false;
        }

        protected virtual void Reset()
        {
            // When the component is added in the editor, the max point defaults to this object's
            // own transform.
            maxWaterPointIfBroken = transform;
        }

        public class FloodLimiterComparer : IComparer<FloodLimiter>
        {
            /// <summary>
            /// Sorts ascending by MaxWaterPoint Y: a limiter at y=1 comes before one at y=3, and
            /// equal heights return 0.
            /// </summary>
            public int Compare(FloodLimiter a, FloodLimiter b)
            {
                if (a.MaxWaterPoint.position.y < b.MaxWaterPoint.position.y)
                {
                    return -1;
                }
                else if (a.MaxWaterPoint.position.y > b.MaxWaterPoint.position.y)
                {
                    return 1;
                }

                return 0;
            }
        }
    }
}
