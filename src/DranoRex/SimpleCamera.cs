/*
 * Each LateUpdate, moves toward the target plus a fixed offset and holds a fixed Euler rotation;
 * it does nothing without a target.
 */
namespace DranoRex
{
    using UnityEngine;

    public class SimpleCamera : MonoBehaviour
    {
        public Transform lookAt;

        public Vector3 offset = new Vector3(0, 10.1f, -13.1f);

        public Vector3 rotation = new Vector3(35f, 0f, 0f);

        public float followSpeed = 10f;

        void LateUpdate()
        {
            if (lookAt == null)
                return;

            Vector3 targetPosition = lookAt.position + offset;
            // The lerp factor is deltaTime times speed, so at 60 fps with speed 10 it covers about
            // a sixth of the gap each frame.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * followSpeed);
            transform.rotation = Quaternion.Euler(rotation);
        }
    }
}
