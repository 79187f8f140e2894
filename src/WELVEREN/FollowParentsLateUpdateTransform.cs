/*
 * Detaches from its parent at Start and copies the former parent's position, and optionally its
 * rotation, every frame. LateUpdate records the target's pose after animation, and the next Update
 * applies it. As a result the object trails the target by one frame.
 */
using UnityEngine;

namespace WELVEREN
{
    public class FollowParentsLateUpdateTransform : MonoBehaviour
    {
        [SerializeField]
        private bool followRotation = true;
        private Transform target;

        Vector3 lastFramePos;
        Quaternion lastFrameRot;

        void Start()
        {
            target = transform.parent;
            // Reparenting to the root keeps the world pose but stops the old parent from carrying
            // this object directly.
            transform.parent = transform.root;
        }

        void Update()
        {
            transform.position = lastFramePos;

            if (followRotation)
            {
                transform.rotation = lastFrameRot;
            }
        }

        void LateUpdate()
        {
            lastFramePos = target.position;
            lastFrameRot = target.rotation;
        }
    }
}
