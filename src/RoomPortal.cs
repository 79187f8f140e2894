/*
 * Links rooms through a renderable opening and tracks, per player camera, whether that opening was
 * seen recently. Enabled portals sit in a static registry that RoomOcclusion scans at Start. Each
 * LateUpdate the renderers stay on only if a linked room is active. While they are on, a render
 * marks the camera visible if it stands in a linked room, so the room on the other side can turn
 * active in the next frame.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.SceneManagement;
using Homebrew;
using WELVEREN;
using UnityEngine;

public class RoomPortal : MonoBehaviour
{
    public static ReadOnlyCollection<RoomPortal> Portals;
    private static List<RoomPortal> portals = new List<RoomPortal>();

    #region PortalCamera
    /// <summary>
    /// Per-camera record of whether a render callback fired since the last Update and whether the
    /// camera last counted as seeing the portal; new records start visible.
    /// </summary>
    public class PortalCamera
    {
        [SerializeField]
        private Camera m_cam;
        [SerializeField]
        private bool isVisibleToCamera;

        private bool onWillRenderWasCalled;
        public bool OnWillRenderWasCalled { get { return onWillRenderWasCalled; } set { onWillRenderWasCalled = value; } }

        public PortalCamera(Camera cam)
        {
            m_cam = cam;
            isVisibleToCamera = true;
        }

        public Camera M_Cam { get { return m_cam; } }
        public bool IsVisibleToCamera { get { return isVisibleToCamera; } set { isVisibleToCamera = value; } }
    }
    #endregion

    #region Members
    [SerializeField]
    [Foldout("Room Portal Debug", true)]
    private Renderer[] renderers;

    /// <summary>
    /// Mirrors the last applied renderer state; because it starts true, the first request to enable
    /// does nothing.
    /// </summary>
    private bool rendererState = true;

    [SerializeField]
    public List<RoomOcclusion> linkedRooms = new List<RoomOcclusion>();

    [SerializeField]
    private List<PortalCamera> portalCameras = new List<PortalCamera>();
    #endregion

    #region Base Methods
    [ContextMenu("Set Child Renderers")]
    private void SetChildRenderers()
    {
        List<Renderer> renders = new List<Renderer>();
        GetComponentsInChildren(renders);
        // Disabled renderers are dropped, and i steps back after each removal so the shifted
        // element is not skipped.
        for (int i = 0; i < renders.Count; i++)
        {
            if (!renders[i].enabled)
            {
                renders.RemoveAt(i);
                i--;
            }
        }
        renderers = renders.ToArray();
    }

    void Awake()
    {
        portalCameras = new List<PortalCamera>();
        ValidateRooms();
    }
    private void ValidateRooms()
    {
        for (int i = 0; i < linkedRooms.Count; i++)
        {
            // Null links are removed so later loops can call into every linked room directly.
            if (linkedRooms[i] == null) { linkedRooms.RemoveAt(i); i--; }
        }
    }
    private void Reset()
    {
        SetChildRenderers();
    }

    private void OnEnable()
    {
        // The read-only view wraps the shared list, so it is built once and reflects later
        // additions and removals.
        if(Portals == null) { Portals = new ReadOnlyCollection<RoomPortal>(portals); }
        portals.Add(this);
    }
    private void OnDisable()
    {
        portals.Remove(this);
    }
    #endregion

    private void LateUpdate()
    {
        TurnOnRenderersForCamera();
    }

    private void TurnOnRenderersForCamera()
    {
        for (int i = 0; i < linkedRooms.Count; i++)
        {
            if(linkedRooms[i].IsActiveForAnyCamera()) { EnableMyRenderers(true); return; }
        }

        EnableMyRenderers(false);
    }


    private void Update()
    {
        for (int i = 0; i < portalCameras.Count; i++)
        {
            // A render since the last Update keeps the current visibility one more frame;
            // otherwise the camera is marked not visible. Example: rendered in frame 5, it stays
            // visible in frame 6 and turns invisible in frame 7 unless it is rendered again.
            if(portalCameras[i].OnWillRenderWasCalled)
            {
                portalCameras[i].OnWillRenderWasCalled = false;
                //Visibility will not be set on this frame
                continue;
            }

            //This wasn't called from true .OnRender
            portalCameras[i].IsVisibleToCamera = false;
            portalCameras[i].OnWillRenderWasCalled = false;

        }
    }

    /// <summary>
    /// Unity Method
    /// </summary>
    private void OnWillRenderObject()
    {
        // Only cameras tagged as player cameras are tracked.
        if (!Camera.current.CompareTag(Cameras.PLAYER_CAMERA)) { return; }

        SetVisibleToPortalCamera(Camera.current);
    }

    private void EnableMyRenderers(bool state)
    {
        // Renderers are touched only when the state actually changes.
        if (state == rendererState) { return; }
        rendererState = state;

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = state;
        }
    }

    /// <summary>
    /// Checks whether this camera has rendered a portal cam recently, and whether we were visible when rendered
    /// </summary>
    public bool IsVisibleToCamera(Camera camera)
    {
        // A camera with no record returns false, as does one whose last Update found no render.
        for (int i = 0; i < portalCameras.Count; i++)
        {
            if (portalCameras[i].M_Cam == camera) { return portalCameras[i].IsVisibleToCamera; }
        }
        return false; //Camera not found, hasn't rendered recently!
    }
    private void SetVisibleToPortalCamera(Camera cam)
    {
        bool isInRoom = false;
        for (int i = 0; i < linkedRooms.Count; i++)
        {
            // The camera counts if a linked room holds it this frame or that room's viaDoor flag
            // is set, a flag that reflects whichever camera the room tested last.
            if (linkedRooms[i].CameraIsInRoom(cam) || linkedRooms[i].viaDoor) { isInRoom = true; break; }
        }

        var portalCam = GetPortalCam(cam);
        // A record is created on a camera's first render and is never removed.
        if (portalCam == null) { portalCam = new PortalCamera(cam); portalCameras.Add(portalCam); }

        portalCam.OnWillRenderWasCalled = true;

        if (!isInRoom) { portalCam.IsVisibleToCamera = false; return; }

        portalCam.IsVisibleToCamera = true;
    }

    /// <summary>
    /// Returns a portal camera object if found for this camera
    /// </summary>
    private PortalCamera GetPortalCam(Camera c)
    {
        for (int i = 0; i < portalCameras.Count; i++)
        {
            if (portalCameras[i].M_Cam == c) { return portalCameras[i]; }
        }
        return null;
    }
}
