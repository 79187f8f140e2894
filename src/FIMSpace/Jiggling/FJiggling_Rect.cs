/*
 * Extends the simple jiggler for UI elements by caching the RectTransform on TransformToAnimate
 * after base setup.
 */
using UnityEngine;

namespace FIMSpace.Jiggling
{
    public class FJiggling_Rect : FJiggling_Simple
    {
        protected RectTransform RectTransformToAnimate;

        protected override void Init()
        {
            // Guard keeps repeated Init calls from re-running base setup and the lookup.
            if (initialized) return;

            base.Init();

            RectTransformToAnimate = TransformToAnimate.GetComponent<RectTransform>();
            // A missing RectTransform only logs an error and leaves the field null.
            if (!RectTransformToAnimate) Debug.LogError("There is no rectTransform in " + TransformToAnimate.name + "!");
        }
    }
}
