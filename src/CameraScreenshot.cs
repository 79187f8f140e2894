/*
 * Captures the main camera's view into a new Texture2D by rendering it once into a temporary
 * RenderTexture and copying the pixels back; the caller owns the returned texture.
 */
using System.IO;
using UnityEngine;

[HelpURL("https://docs.example/camera-screenshot-guide")]
public class CameraScreenshot : MonoBehaviour
{
         public static Texture2D TakeScreenShot()
        {
            Texture2D screenshot = Screenshot();

            return screenshot;
        }

         static Texture2D Screenshot()
         {
  
             int m_resWidth = Camera.main.pixelWidth;
             int m_resHeight = Camera.main.pixelHeight;
             Camera cam = Camera.main;

             RenderTexture rt = new RenderTexture(m_resWidth, m_resHeight, 32);
             cam.targetTexture = rt;

             Texture2D screenShot = new Texture2D(m_resWidth, m_resHeight, TextureFormat.ARGB32, false);
             cam.Render();
             // ReadPixels reads from the active RenderTexture, so it must be set after Render and
             // before the copy.
             RenderTexture.active = rt;
             screenShot.ReadPixels(new Rect(0, 0, m_resWidth, m_resHeight), 0, 0);
             screenShot.Apply();

             // Clearing both lets the camera draw to the screen again, and then the temporary
             // target is destroyed.
             cam.targetTexture = null;
             RenderTexture.active = null; 
             Destroy(rt);

             return screenShot;
         }

        [ContextMenu("Save Game View To File")]
        public void SaveScreenshotToFile()
        {
        }
}
