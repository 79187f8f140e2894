/*
 * Copies another RectTransform's anchors, offsets, pivot and position onto this one when enabled,
 * every frame, or both, depending on the two flags.
 */
using UnityEngine;

namespace WELVEREN
{
    public class TrueRectTransformFollow : MonoBehaviour
    {
        [SerializeField]
        RectTransform me, toFollow;

        [SerializeField]
        bool setInUpdate;

        [SerializeField]
        bool setInOnEnable = true;

        private void OnEnable()
        {
            if (setInOnEnable)
                Follow();
        }

        private void Update()
        {
            if (setInUpdate)
                Follow();
        }

        /// <summary>
        /// Anchors are copied before offsets, since offsets are measured from the anchors.
        /// </summary>
        void Follow()
        {
            me.anchorMin = toFollow.anchorMin;
            me.anchorMax = toFollow.anchorMax;

            me.offsetMin = toFollow.offsetMin;
            me.offsetMax = toFollow.offsetMax;

            me.pivot = toFollow.pivot;
            me.anchoredPosition = toFollow.anchoredPosition;
        }
    }
}
