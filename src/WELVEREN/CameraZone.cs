/*
 * Acts as a camera volume that re-registers itself with each occupant's look controller every
 * frame. It exposes inspector-chosen override targets, view-mode flags and an optional path
 * segment; callers use HasPath and then GetClosestPointOnFiniteLine to keep a point on that
 * segment.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class CameraZone : EffectZone
    {
        [Foldout("Camera Zone Setup", true)]
        [Header("Camera Target (Pick one)")]
        [SerializeField]
        Transform thirdPersonYOverride;
        [SerializeField]
        Transform totalOverridePoint;
        [SerializeField]
        bool centerThirdPersonCam = true;

        public Transform ThirdPersonYOverride { get { return thirdPersonYOverride; } }
        public Transform TotalOverride { get { return totalOverridePoint; } }

        [Header("Extra Options")]
        [SerializeField]
        bool forceIntoThirdPerson;
        [SerializeField]
        bool forceIntoFirstPerson;

        public bool ForceThirdPerson { get { return forceIntoThirdPerson; } }
        public bool ForceFirstPerson { get { return forceIntoFirstPerson; } }
        public bool CenterThirdPersonCam { get { return centerThirdPersonCam; } }

        [SerializeField]
        Transform pathStart, pathEnd;


        protected override void Update()
        {
            base.Update();
            // Registration repeats every frame, not only on entry, so this zone is handed again to
            // each occupant's look controller on every frame they stay inside.
            for(int i = 0;i < inTheZone.Count; i++)
            {
                inTheZone[i].mLook.SetCameraZone(this);
            }
        }

        public bool HasPath()
        {
            // Both ends are needed; GetClosestPointOnFiniteLine reads both without null checks, so
            // call it only when this returns true.
            return pathStart != null && pathEnd != null;
        }

        /// <summary>
        /// Scratch values reused by GetClosestPointOnFiniteLine; they hold only the results of the
        /// most recent call.
        /// </summary>
        Vector3 line_direction;
        float line_length;
        float project_length;

        public Vector3 GetClosestPointOnFiniteLine(Vector3 point)
        {
            line_direction = pathEnd.position - pathStart.position;
            line_length = line_direction.magnitude;
            line_direction.Normalize();

            // The point is projected onto the path direction and clamped to the segment: with
            // start (0,0,0), end (10,0,0) and point (15,3,0) the dot product is 15, clamped to 10,
            // giving (10,0,0). If both ends share a position, the direction normalizes to zero and
            // the start point is returned.
            project_length = Mathf.Clamp(Vector3.Dot(point - pathStart.position, line_direction), 0f, line_length);

            return pathStart.position + line_direction * project_length;
        }
    }
}
