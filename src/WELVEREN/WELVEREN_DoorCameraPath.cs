/*
 * Swings hinge doors as a camera path reaches waypoints. Each PathDoor pairs a HingeJoint with a
 * target angle at the same index as the waypoint. On a waypoint change with a valid index and an
 * assigned door, a coroutine points the joint's spring at that angle and turns the spring on. It
 * applies the same settings again after half a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
	public class WELVEREN_DoorCameraPath : WELVEREN_CameraPath
	{
        public PathDoor[] pathDoors;

        [Serializable]
        public class PathDoor
        {
            public HingeJoint door;
            public float targetAngle;
        }

        protected override void OnWayPointChanged(int newPoint)
        {
            base.OnWayPointChanged(newPoint);

            // -1 and indexes beyond the array are ignored, so waypoints without a matching entry
            // move no door.
            if(newPoint == -1 || newPoint >= pathDoors.Length)
            {
                return;
            }

            if (pathDoors[newPoint].door != null)
            {
                StartCoroutine(Door(newPoint));
            }
        }

        IEnumerator Door(int newPoint)
        {
            Debug.Log("Opening door");
			// JointSpring is a struct, so the copy is edited and assigned back to the joint for
			// the new target to apply.
			JointSpring s = pathDoors[newPoint].door.spring;
            s.targetPosition = pathDoors[newPoint].targetAngle;
            pathDoors[newPoint].door.spring = s;

            pathDoors[newPoint].door.useSpring = true;
            // After half a second the same target angle is written again and the spring is enabled
            // once more.
            yield return new WaitForSeconds(0.5f);

            JointSpring s2 = pathDoors[newPoint].door.spring;
            s2.targetPosition = pathDoors[newPoint].targetAngle;
            pathDoors[newPoint].door.spring = s2;

            pathDoors[newPoint].door.useSpring = true;
        }
	}
}
