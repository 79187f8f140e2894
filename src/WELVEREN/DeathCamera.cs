/*
 * Free-flying camera for a dead player: the Rewired player set by SetPlayerId drives it, Update
 * sets the rigidbody velocity from the move axes, doubled while Run is held, and LateUpdate yaws
 * the body and pitches the child camera, optionally clamping pitch. SetPlayerId must be called
 * before the first Update.
 */
using UnityEngine;
using Rewired;

namespace WELVEREN
{
    public class DeathCamera : MonoBehaviour
    {
        public int playerId;
        public Transform cam;
        public float speed = 10.0f;
        public bool clampVerticalRotation = true;
        public float MinimumX = -90F;
        public float MaximumX = 90F;

        private Rigidbody rb;
        private Player player;

        private void Start()
        {
            rb = GetComponent<Rigidbody>();
            rb.isKinematic = false;
            transform.parent = HierarchyManager.PlayerObjects;
        }

        public void SetPlayerId(int i)
        {
            playerId = i;
            player = ReInput.players.GetPlayer(playerId);
        }

        void Update()
        {
            // Normalizing makes diagonal input as fast as straight input; vertical uses the
            // camera's forward, so looking up flies upward.
            Vector3 movement = ((player.GetAxis("Move Horizontal") * transform.right) + (player.GetAxis("Move Vertical") * cam.transform.forward)).normalized * speed * (player.GetButton("Run") ? 2 : 1);
            rb.velocity = movement;
        }

        void LateUpdate()
        {
            float rotationX = player.GetAxis("Look Horizontal");
            float rotationY = player.GetAxis("Look Vertical");
            transform.rotation = transform.rotation * Quaternion.Euler(0, rotationX, 0f);
            cam.transform.localRotation = cam.transform.localRotation * Quaternion.Euler(-rotationY, 0, 0f);

            if (clampVerticalRotation)
                cam.transform.localRotation = ClampRotationAroundXAxis(cam.transform.localRotation);
        }

        private Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            // Scaling to w = 1 turns x into tan of half the X angle, so atan recovers it; a 120
            // degree pitch clamps to 90 and x becomes tan 45 = 1.
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);

            angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);

            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

            return q;
        }
    }
}
