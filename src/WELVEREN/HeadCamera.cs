/*
 * An edible camera that can ride on the character who eats it. Start creates a disabled child
 * camera and points it at a new render texture of the configured resolution. A static list tracks
 * cameras that have entered the detectable state, and they leave it when disabled or destroyed. If
 * someone other than the holder eats it, it scores the holder, drops, and gives the eater a buff
 * bound to this camera. It then becomes undetectable and is parented near the eater's mouth. If
 * the holder eats it, normal eating runs with no buff.
 */
using UnityEngine;
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class HeadCamera : Edible {
        #region Static properties
        static List<HeadCamera> activeHeadCameras = new List<HeadCamera>();
        /// <summary>
        /// Each call wraps the live list, so callers see later additions and removals but cannot
        /// modify the list.
        /// </summary>
        public static IReadOnlyList<HeadCamera> ActiveHeadCameras { get { return activeHeadCameras.AsReadOnly(); } }
        #endregion
        #region Interface
        [Foldout("Head Camera", false)]
        [SerializeField]
        Vector2Int renderTextureResolution = new Vector2Int(640, 360);
        #endregion
        #region Hidden Variables
        RenderTexture renderTexture;
        Character attachedCharacter;
        #endregion
        #region Inspector Hidden
        #region
        [Foldout("Head Camera", false)]
        [SerializeField]
        MeshRenderer meshRenderer;
        #endregion
        #region
        [Foldout("Head Camera", false)]
        [SerializeField]
        HeadCameraBuff headCameraBuff;
        #endregion
        #region
        [Foldout("Head Camera Debug", false)]
        [SerializeField]
        Camera headCam;
        #endregion
        #endregion


        #region Scoring
        float scoreCooldown = 0.05f;
        float canScoreNextTime = 0f;
        public string onSwitch = "Placed Camera";
        int switchPoints = 250;
        public void PowerOn() {
            // The cooldown is 0.05 s. With calls at 1.00 s and 1.03 s, the second is ignored
            // because 1.03 is less than 1.05.
            if (Time.time < canScoreNextTime)
                return;
            GameMode.ScorePointPartyPoints(myCharacter, switchPoints, onSwitch);
            canScoreNextTime = Time.time + scoreCooldown;
        }
        #endregion

        #region InitializationMethods
        protected override void Start() {
            base.Start();
            Init_Camera();
            Init_RenderTexture();
            // Reading Renderer.material gives this renderer its own material instance, so
            // ActivateLight's emission change affects only this camera.
            camMat = meshRenderer.material;
        }
        protected override void OnDestroy() {
            base.OnDestroy();
            activeHeadCameras.Remove(this);
        }
        #endregion
        #region StateMethods
        protected override void UpdateDetectableState(bool isMine) {
            base.UpdateDetectableState(isMine);
            // The detectable state can be entered repeatedly, so Contains prevents duplicate
            // entries.
            if(!activeHeadCameras.Contains(this))
                activeHeadCameras.Add(this);
        }
        protected override void EnterDisabledState()
        {
            base.EnterDisabledState();
            activeHeadCameras.Remove(this);
        }
        #endregion
        #region OverriddenMethods
        [PunRPC]
        public override void Ate(int characterId) {
            Character eaterCharacter = PhotonView.Find(characterId).GetComponent<Character>();
            // Holder and eater differ, so the camera attaches to the eater instead of being
            // consumed.
            if (myCharacter != eaterCharacter) {
                PowerOn();
                Drop();
                (eaterCharacter.buffManager.Buff(headCameraBuff, buffDuration) as HeadCameraBuff).SetCamera(this);
                SetStateUndetectable();
                transform.parent = eaterCharacter.bodyParts.mouthPosChild.parent;
                // The offset and the 70/-90 degree rotation are fixed values relative to the
                // parent of the mouth position.
                transform.localPosition = new Vector3(-0.0998f, 0f, 0f);
                transform.localRotation = Quaternion.identity * Quaternion.Euler(70, -90, 0);
                SetAttachedCharacter(eaterCharacter);
                Debug.LogError("Added buff to character!", eaterCharacter.gameObject);
            } else {
                // The buff is cleared before base eating runs, so eating your own camera applies
                // no head-camera buff.
                headCameraBuff = null;
                base.Ate(characterId);
            }
        }
        #endregion
        #region Methods
        #region Accessors
        public RenderTexture GetRenderTexture() {
            // This reads the camera's target, which is assigned only in Init_RenderTexture during
            // Start.
            return headCam.targetTexture;
        }
        #endregion
        #region Updates

        void Update_Camera() {

        }
        #endregion
        public void ActivateLight(bool activate) {
            camMat.SetColor("_EmissionColor", activate ? Color.red : Color.black);
            meshRenderer.material = camMat;
        }
        void SetAttachedCharacter(Character character) {
            attachedCharacter = character;
        }
        void Init_Camera() {
            headCam = new GameObject("HeadCamera").AddComponent<Camera>();
            headCam.transform.parent = transform;
            headCam.transform.LocalReset();
            headCam.transform.localPosition += Vector3.forward * 0.03f;
            headCam.fieldOfView = 120f;
            headCam.nearClipPlane = 0.01f;
            // The camera is disabled, so it does not render on its own schedule.
            headCam.enabled = false;

        }

        void Init_RenderTexture() {
            // For example, the default 640 by 360 gives a 640x360 texture with 8 bits for each of
            // red, green, blue and alpha.
            RenderTextureDescriptor descriptor = new RenderTextureDescriptor(renderTextureResolution.x, renderTextureResolution.y);
            descriptor.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm;
            renderTexture = new RenderTexture(descriptor);
            headCam.targetTexture = renderTexture;
        }

        Material camMat;
        #endregion
    }
}
