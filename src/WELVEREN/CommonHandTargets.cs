/*
 * Holds the transforms used as hand targets for shooting, phone use, drinking, stabbing and
 * eating, plus raycast hand settings and a custom target callers can move or rotate. It also hands
 * out a jiggler component, created on the right-hand shoot target the first time one is requested.
 */
using FIMSpace.Jiggling;
using UnityEngine;

namespace WELVEREN
{
    public class CommonHandTargets : MonoBehaviour
    {
        public Transform rightHandShoot, phoneTarget, drinkTarget, stabTarget, eatTarget;
        public Transform raycastTarget;
        public Vector3 raycastHandRotOffset;
        public LayerMask raycastHandLayer;
        public float raycastHandDistance = -1f, raycastHandOffset;
        public Transform customTarget;

        private FJiggling_Active customJiggler;

        public void SetCustomHandTarget(Vector3 position, Quaternion rotation)
        {
            customTarget.position = position;
            customTarget.rotation = rotation;
        }

        public void SetCustomHandTargetPosition(Vector3 position)
        {
            customTarget.position = position;
        }

        public void SetCustomHandTargetRotation(Quaternion rotation)
        {
            customTarget.rotation = rotation;
        }

        public FJiggling_Active GetCustomJiggler()
        {
            // Cached after creation, so later calls return the same component; without
            // rightHandShoot it logs and returns null.
            if(customJiggler)
                return customJiggler;

            if(rightHandShoot)
            {
                customJiggler = rightHandShoot.gameObject.AddComponent<FJiggling_Active>();
                return customJiggler;
            }

            Debug.LogError("ERROR: Attempted to get jiggler before handtarget was spawned.");
            return null;
        }
    }
}
