/*
 * On Awake, switches the canvas to screen-space-camera mode and draws it through the assigned
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class SetCanvasSpace : MonoBehaviour
{
    public Camera cam;
    public enum Space { Camera }

    private void Awake()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
    }

}
