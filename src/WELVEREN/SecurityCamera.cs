/*
 * Implements a networked security camera whose view is rendered on demand into an off-screen
 * texture for in-game monitors. Every enabled instance registers in a static list that screens
 * read through Cameras. A screen calls RenderSecurityCam at most once per frame. The following
 * Update, seeing that a render was requested, looks for a room volume around the camera and
 * registers with its RoomOcclusion, and renders then happen only while the camera is inside that
 * room. Any collision asks the owning client to broadcast Explode, which marks the camera dead on
 * all clients.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon;
using System.Collections.ObjectModel;
using Homebrew;
namespace WELVEREN
{
    public class SecurityCamera : MonoBehaviour
    {
        public enum Security
        {
            General,
            Baby
        }

        /// <summary>
        /// Filled by OnEnable and emptied by OnDisable; Cameras wraps this same list, so it
        /// reflects those changes.
        /// </summary>
        private static List<SecurityCamera> cameras = new List<SecurityCamera>();
        public static ReadOnlyCollection<SecurityCamera> Cameras = new ReadOnlyCollection<SecurityCamera>(cameras);

        [SerializeField, Foldout("Properties", false)] private bool monitorOnStart;
        [SerializeField] private GameObject death_FX;
        [SerializeField] private Security securityType;
        [SerializeField] private Transform cameraBox;
        [SerializeField] private string cameraName;

        [SerializeField, Foldout("Debug", false)] private Camera cam;
        [SerializeField, Foldout("Debug", false)] private Animator anim;
        [SerializeField, Foldout("Debug", false)] private RenderTexture p_renderTexture;
        [SerializeField, Foldout("Debug", false)] private PhotonView phoView;

        private string breakSoundEvent = "Security_Camera_Explode";

        /// <summary>
        /// Size of the lazily created texture, 640 by 360.
        /// </summary>
        private Vector2Int renderTextureResolution = new Vector2Int(640, 360);

        public string CameraName => cameraName;
        public Security SecurityType => securityType;
        public Camera Camera => cam;
        public PhotonView PhotonView => phoView;
        public bool Exploded => exploded;
        public bool RenderReady => renderedOnce;

        /// <summary>
        /// renderedOnce becomes true after the first real Render and never resets;
        /// renderedThisFrame is set by RenderSecurityCam and cleared in Update.
        /// </summary>
        bool renderedOnce = false;
        bool renderedThisFrame;

        [SerializeField, Foldout("Debug", false)] private Room currentRoom;

        /// <summary>
        /// Creates the texture on first read in 8-bit RGBA and keeps it; a texture already assigned
        /// is used as is.
        /// </summary>
        public RenderTexture RenderTexture
        {
            get
            {
                if (p_renderTexture == null)
                {
                    RenderTextureDescriptor texDescriptor = new RenderTextureDescriptor(renderTextureResolution.x, renderTextureResolution.y);
                    texDescriptor.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm;

                    p_renderTexture = new RenderTexture(texDescriptor);
                }

                return p_renderTexture;
            }
        }

        /// <summary>
        /// The camera is disabled so Unity never draws it by itself; images come only from the
        /// explicit Render call.
        /// </summary>
        void Awake()
        {
            anim = GetComponent<Animator>();
            phoView = GetComponent<PhotonView>();

            cam = GetComponentInChildren<Camera>();

            cam.enabled = false;
            cam.gameObject.tag = WELVEREN.Cameras.PLAYER_CAMERA;
        }

        void Start()
        {
            if (monitorOnStart)
            {
                anim.Play("Monitor");
            }
        }

        void OnEnable()
        {
            cameras.Add(this);
        }

        void OnDisable()
        {
            cameras.Remove(this);
        }

        /// <summary>
        /// Forces the camera back off if anything enabled it. Room lookup runs only after a frame
        /// in which a screen requested a render, so cameras nobody views do no physics queries.
        /// </summary>
        void Update()
        {
            if (cam.enabled)
            {
                Debug.LogError("Security cam should not be enabled.");
                cam.enabled = false;
            }

            if (renderedThisFrame)
            {
                CastForRooms();
            }
            renderedThisFrame = false;
        }

        public void RenderSecurityCam()
        {
            // If it has already rendered this frame, then don't render again.
            // We don't want this method to be called every frame even if it isn't doing anything
            // in the scenario where no security cam display is open.

            if (renderedThisFrame) return;
            renderedThisFrame = true;

            if (cam.targetTexture == null)
            {
                cam.targetTexture = RenderTexture;
            }

            // Renders only once a room has been found and the camera counts as inside its
            // occlusion volume; until then RenderReady stays false.
            if (currentRoom && currentRoom.RoomOcclusion.CameraIsInRoom(cam))
            {
                renderedOnce = true;
                cam.Render();
            }
        }

        /// <summary>
        /// Rooms are found on physics layer 31 only, and the result buffer holds four colliders, so
        /// at most four hits per query are checked.
        /// </summary>
        const int ROOM_OCCLUSION_LAYER = 31;
        Collider[] roomOcclusionResults = new Collider[4];

        /// <summary>
        /// Tests a sphere of radius 0.25 at the camera box, or at the transform when none is set.
        /// The first hit with a RoomOcclusion parent registers this camera with it and becomes
        /// currentRoom.
        /// </summary>
        void CastForRooms()
        {
            int objs = Physics.OverlapSphereNonAlloc((cameraBox == null ? transform : cameraBox).position, 0.25f, roomOcclusionResults, 1 << ROOM_OCCLUSION_LAYER);
            for (int i = 0; i < objs; i++)
            {
                RoomOcclusion roomO = roomOcclusionResults[i].GetComponentInParent<RoomOcclusion>();
                Room room = roomO.GetComponent<Room>();

                if (roomO != null)
                {
                    roomO.AddSecurityCamera(this);
                    currentRoom = room;
                    return;
                }
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            SendExplode();
        }

        /// <summary>
        /// Ignored on clients that do not own the PhotonView and once the camera has exploded.
        /// </summary>
        void SendExplode()
        {
            if (exploded) return;
            if (!phoView.IsMine) return;

            phoView.RPC("Explode", RpcTarget.All);
        }

        /// <summary>
        /// Runs on every client, including the sender, through RpcTarget.All; it sets exploded,
        /// plays the die animation and sound, and spawns the effect as a child.
        /// </summary>
        [PunRPC]
        private void Explode()
        {
            exploded = true;

            anim.SetTrigger("die");
            SoundManager.PlaySound(breakSoundEvent, this.gameObject);
            Instantiate(death_FX, transform);
        }

        [SerializeField, Foldout("Debug", false)]
        private bool exploded;
    }
}
