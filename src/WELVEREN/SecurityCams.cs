/*
 * Shows one security camera of a chosen type on a UI RawImage and lets the player cycle through
 * them. OnEnable snapshots the registered cameras that match toView, so cameras enabled later
 * appear only after the panel is reopened. Each LateUpdate asks the viewed camera to render and
 * shows its texture once it has rendered, or shows a dead screen if it exploded.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
namespace WELVEREN
{
    public class SecurityCams : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI camCount;
        [SerializeField] private TextMeshProUGUI cameraName;
        [SerializeField] private SecurityCamera.Security toView;
        [SerializeField] private RawImage rawImage;
        [SerializeField] private SecurityCamera currentlyViewed;
        [SerializeField] private GameObject cameraDeadScreen;
        [SerializeField] private GameObject noCams;

        List<SecurityCamera> availableCameras = new List<SecurityCamera>();

        /// <summary>
        /// Index into availableCameras; kept across reopenings, and -1 when no camera is available.
        /// </summary>
        int currentCamId = 0;

        private void OnEnable()
        {
            availableCameras.Clear();

            for (int i = 0; i < SecurityCamera.Cameras.Count; i++)
            {
                if (SecurityCamera.Cameras[i].SecurityType == toView)
                {
                    availableCameras.Add(SecurityCamera.Cameras[i]);
                }
            }

            ViewAvailableCamera();
        }

        /// <summary>
        /// Keeps the current index when it is in range and otherwise falls back to the first
        /// camera; with no cameras it clears the view and sets the index to -1.
        /// </summary>
        void ViewAvailableCamera(bool forwardSearch = true)
        {
            if (availableCameras.Count == 0)
            {
                currentlyViewed = null;
                currentCamId = -1;
                UpdateCamCountText();
                return;
            }
            if (currentCamId >= 0 && currentCamId < availableCameras.Count)
            {
                currentlyViewed = availableCameras[currentCamId];
                UpdateCamCountText();
                return;
            }
            
            currentCamId = 0;
            currentlyViewed = availableCameras[currentCamId];
            UpdateCamCountText();
        }

        void UpdateCamCountText()
        {
            // Shows a one-based position, so index 1 of 3 cameras gives "2/3", and the -1 index
            // with no cameras gives "0/0".
            camCount.text = (currentCamId + 1).ToString() + "/" + availableCameras.Count.ToString();
        }

        /// <summary>
        /// Wraps past the last camera back to 0.
        /// </summary>
        public void NextCamera()
        {
            currentCamId++;
            if (currentCamId >= availableCameras.Count)
            {
                currentCamId = 0;
            }
            ViewAvailableCamera();
        }

        /// <summary>
        /// Wraps below 0 to the last camera; with an empty list this gives -1, which
        /// ViewAvailableCamera treats as no camera.
        /// </summary>
        public void PreviousCamera()
        {
            currentCamId--;
            if (currentCamId < 0)
            {
                currentCamId = availableCameras.Count - 1;
            }
            ViewAvailableCamera(false);
        }

        void Update()
        {
            noCams.gameObject.SetActive(availableCameras.Count == 0);
        }
        
        /// <summary>
        /// The exploded check returns before rendering, so a dead camera is never rendered. The
        /// texture is assigned only once RenderReady is true, so until then the image keeps its
        /// last texture.
        /// </summary>
        void LateUpdate()
        {
            if (currentlyViewed)
            {
                cameraName.text = currentlyViewed.CameraName;
                
                if (currentlyViewed.Exploded)
                {
                    cameraDeadScreen.gameObject.SetActive(true);
                    return;
                }
                
                cameraDeadScreen.gameObject.SetActive(false);
                
                currentlyViewed.RenderSecurityCam();

                if (currentlyViewed.RenderReady)
                {
                    rawImage.texture = currentlyViewed.RenderTexture;
                }
            }
        }
    }
}
