/*
 * Decides each frame whether a room counts as active for any local viewpoint. Characters,
 * spectators and security cameras report themselves through the Add methods into per-frame lists.
 * LateUpdate then runs IsActiveForAnyCamera, whose result is cached until the next clear, so
 * RoomPortal queries in the same frame get the same answer. A camera activates the room if it is
 * inside, is in a room behind an open door, or sees a linked portal that reports it visible.
 */
using Homebrew;
using System.Collections.Generic;
using WELVEREN;

using UnityEngine;

public class RoomOcclusion : MonoBehaviour
{
    #region Variables
    //-----------------------------------------
    [Foldout("Setup")]
    [SerializeField]
    public Collider[] OcclusionTriggers;

    [Foldout("Properties")]
    [SerializeField]
    private float farClipDistance = 15f;

    [Header("Debug")]
    [SerializeField]
    private bool isActive = true;
    [SerializeField]
    private List<Character> characters = new List<Character>();
    [SerializeField]
    private List<Spectator> spectators = new List<Spectator>();
    [SerializeField]
    private List<SecurityCamera> securityCams = new List<SecurityCamera>();
    [Foldout("Debug")]
    [SerializeField]
    private List<RoomPortal> roomPortals = new List<RoomPortal>();
    [Foldout("Debug")]
    [SerializeField]
    private List<OcclusionDoor> occlusionDoors = new List<OcclusionDoor>();
    [Foldout("Debug")]
    [SerializeField]
    private WELVEREN.Room room;

    /// <summary>
    /// These flags hold the checks for the last camera tested in IsActiveForAnyCamera, or for the
    /// first one that made the room active; RoomPortal reads viaDoor from here.
    /// </summary>
    public bool viaCharacterOrSpectator;
    public bool viaPortal;

    [SerializeField]
    private RoomPortal visibleThrough;

    public bool viaDoor;
    //-----------------------------------------
    #endregion

    #region Properties

    //Room GamePlay Element
    public WELVEREN.Room Room
    {
        get
        {
            // Fetched lazily so the property still works if it is read before Awake has run.
            if (room == null) { room = GetComponent<WELVEREN.Room>(); }
            return room;
        }
    }

    //Get the far clip distance of the room
    public float FarClipDistance { get { return farClipDistance; } }

    //Get whether this room on or off
    public bool IsActive { get { return isActive; } }
    #endregion

    void Awake()
    {
        room = GetComponent<WELVEREN.Room>();
    }

    void Start()
    {
        // Door and portal membership is gathered once from the static registries, so doors or
        // portals registered after this Start are not picked up.
        FindMyDoors();
        FindMyPortals();
    }
    private void FindMyDoors()
    {
        occlusionDoors.Clear();
        for (int i = 0; i < OcclusionDoor.Doors.Count; i++)
        {
            if (OcclusionDoor.Doors[i].ConnectsToRoom(this)) { occlusionDoors.Add(OcclusionDoor.Doors[i]); }
        }
    }
    private void FindMyPortals()
    {
        roomPortals.Clear();
        for (int i = 0; i < RoomPortal.Portals.Count; i++)
        {
            if (RoomPortal.Portals[i].linkedRooms.Contains(this)) { roomPortals.Add(RoomPortal.Portals[i]); }
        }
    }

    private bool clearedThisFrame = false;
    private void Update()
    {
        // If an Add came earlier this frame, the lists already hold this frame's reports and only
        // the flag is reset. If none came, the lists are emptied here so a camera that stopped
        // reporting no longer counts.
        if (!clearedThisFrame) { Clear(); }
        clearedThisFrame = false;
    }

    private void LateUpdate()
    {
        IsActiveForAnyCamera();
    }

    private void Clear()
    {
        if (clearedThisFrame) { return; }
        characters.Clear();
        spectators.Clear();
        securityCams.Clear();

        // Forces IsActiveForAnyCamera to recompute once the lists change.
        cachedResultThisFrame = false;
        clearedThisFrame = true;
    }

    public void AddCharacter(Character c)
    {
        // The first Add in a frame empties every list before adding, so reports from earlier
        // frames never mix with this one.
        Clear();
        characters.Add(c);
    }
    public void AddSpectator(Spectator s)
    {
        Clear();
        spectators.Add(s);
    }
    public void AddSecurityCamera(SecurityCamera cam)
    {
        Clear();
        securityCams.Add(cam);
    }

    private bool IsVisibleToCameraThroughPortal(Camera camera)
    {
        // Records the first portal through which the camera sees this room, or null when none
        // does.
        visibleThrough = null;
        for (int i = 0; i < roomPortals.Count; i++)
        {
            if (roomPortals[i].IsVisibleToCamera(camera))
            {
                visibleThrough = roomPortals[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches the camera against those reported into this room this frame, checking characters
    /// first, then spectators, then security cameras.
    /// </summary>
    public bool CameraIsInRoom(Camera c)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].cameras.Camera == c) { return true; }
        }

        for (int i = 0; i < spectators.Count; i++)
        {
            if (spectators[i].Cam == c) { return true; }
        }

        for (int i = 0; i < securityCams.Count; i++)
        {
            if (securityCams[i].Camera == c) { return true; }
        }

        return false;
    }

    /// <summary>
    /// Uses the same priority order as CameraIsInRoom and returns null when nothing was reported
    /// this frame.
    /// </summary>
    public Camera GetFirstCamera()
    {
        if (characters.Count > 0) { return characters[0].cameras.Camera; }
        if (spectators.Count > 0) { return spectators[0].Cam; }
        if (securityCams.Count > 0) { return securityCams[0].Camera; }
        return null;

    }

    private bool DoorIsOpenAndConnectedRoomHasCamera(Camera c)
    {
        for (int i = 0; i < occlusionDoors.Count; i++)
        {
            // A door counts only while it is open and the camera is in any room that door
            // connects.
            if (occlusionDoors[i].IsOpen && occlusionDoors[i].CameraIsInAnyRoom(c))
            {
                return true;
            }
        }
        return false;
    }

    private bool cachedResultThisFrame;
    private bool frameResult;
    private Dictionary<Camera, bool> cachedFrameResults = new Dictionary<Camera, bool>();
    public bool IsActiveForAnyCamera()
    {
        // Once computed, the same answer is returned until Clear resets the cache, whichever
        // caller asks first.
        if (cachedResultThisFrame) { return frameResult; }
        cachedResultThisFrame = true;

        // Outside a game, unless developer mode is on, every room stays active, and the via flags
        // keep their old values.
        if(!GameManager.InGame && !DeveloperMode.IsOn) { frameResult = true; return frameResult; }

        frameResult = false;

        viaDoor = false;
        viaCharacterOrSpectator = false;
        viaPortal = false;

        for (int i = 0; i < Character.ActiveCharacters.Count; i++)
        {
            var character = Character.ActiveCharacters[i];
            var camera = character.cameras.Camera;
            // Only characters controlled on this machine count, and dead ones only while they are
            // still controlling after death.
            if (!character.phoView.IsMine) { continue; }
            if (character.dead && !character.stillControllingAfterDeath) { continue; }

            // All three checks run before the test, so the flags describe this camera even when
            // one check alone would be enough.
            viaDoor = DoorIsOpenAndConnectedRoomHasCamera(camera);
            viaCharacterOrSpectator = CameraIsInRoom(camera);
            viaPortal = IsVisibleToCameraThroughPortal(camera);

            if (viaCharacterOrSpectator || viaDoor || viaPortal) { frameResult = true; return frameResult; }
        }

        //Spectators
        for (int i = 0; i < Spectator.Spectators.Count; i++)
        {
            var camera = Spectator.Spectators[i].Cam;

            viaDoor = DoorIsOpenAndConnectedRoomHasCamera(camera);
            viaCharacterOrSpectator = CameraIsInRoom(camera);
            viaPortal = IsVisibleToCameraThroughPortal(camera);

            if (viaCharacterOrSpectator || viaDoor || viaPortal) { frameResult = true; return frameResult; }
        }

        //Security cams
        for (int i = 0; i < SecurityCamera.Cameras.Count; i++)
        {
            var camera = SecurityCamera.Cameras[i].Camera;

            viaDoor = DoorIsOpenAndConnectedRoomHasCamera(camera);
            viaCharacterOrSpectator = CameraIsInRoom(camera);
            viaPortal = IsVisibleToCameraThroughPortal(camera);

            if (viaCharacterOrSpectator || viaDoor || viaPortal) { frameResult = true; return frameResult; }
        }

        // Reaching here means no camera qualified, so the result is false and the flags reflect
        // the last camera tested.
        return frameResult;
    }
}
