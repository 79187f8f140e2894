/*
 * Keeps a static registry of every enabled door and answers occlusion questions about the rooms
 * each door joins. Doors are added in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace WELVEREN
{

    public class OcclusionDoor : MonoBehaviour
    {
        private static List<OcclusionDoor> doors = new List<OcclusionDoor>();
        /// <summary>
        /// Wraps the same list as doors, so it shows later additions and removals without being
        /// rebuilt.
        /// </summary>
        public static ReadOnlyCollection<OcclusionDoor> Doors;

        private DoorInterface door;
        /// <summary>
        /// Reports closed when no DoorInterface is on this GameObject.
        /// </summary>
        public bool IsOpen { get { return door == null ? false : door.Open(); } }

        [SerializeField] private List<RoomOcclusion> connectedRooms = new List<RoomOcclusion>();

        private void Awake()
        {
            door = GetComponent<DoorInterface>();
        }
        private void OnEnable()
        {
            // Created lazily by the first door to be enabled; before that, Doors is null.
            if (Doors == null)
                Doors = new ReadOnlyCollection<OcclusionDoor>(doors);

            doors.Add(this);
        }
        private void OnDisable()
        {
            doors.Remove(this);
        }
        public bool ConnectsToRoom(RoomOcclusion room)
        {
            return connectedRooms.Contains(room);
        }
        /// <summary>
        /// Stops at the first connected room that holds the camera; with no connected rooms it
        /// returns false.
        /// </summary>
        public bool CameraIsInAnyRoom(Camera c)
        {
            for (int i = 0; i < connectedRooms.Count; i++)
            {
                if (connectedRooms[i].CameraIsInRoom(c))
                    return true;
            }

            return false;
        }
    }
}
