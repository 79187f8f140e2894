/*
 * Gathers objects under one shared holder created lazily beneath the map, so each Unparent object
 * leaves its original parent at Start.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Unparent : MonoBehaviour
    {
        static Transform globalUnparentTransform;

        public static Transform UnparentedTransform
        {
            get
            {
                // The holder is cached statically; if it was destroyed, the Unity null check fails
                // and a new one is created under Map.instance.
                if (globalUnparentTransform != null)
                {
                    return globalUnparentTransform;
                }

                globalUnparentTransform = new GameObject("Unparented/").transform;
                globalUnparentTransform.parent = Map.instance.transform;
                globalUnparentTransform.LocalReset();
                return globalUnparentTransform;
            }
        }

        void Start()
        {
            // The holder is created on the first Start that needs it, which requires Map.instance
            // to exist by then.
            transform.parent = UnparentedTransform;
        }
    }
}
