/*
 * Renders a disabled camera by hand each LateUpdate as a reflection, only while reflections are on
 * and the assigned room is active through a character or spectator, aiming it from the room's
 * first camera.
 */
using WELVEREN;
using UnityEngine;

public class ReflectionSource : MonoBehaviour
{
    [SerializeField] private float rotateIntensity = 0.6f;
    [SerializeField] private Vector2 fovMinMax = new Vector2(38f, 92f);
    public bool ignoreRotationEffect = false;
    public bool useLastFramePos = false;
    [SerializeField] private bool forceOn;
    [SerializeField] private MeshRenderer myFrame;
    [SerializeField] private bool fovEffect;

    private Transform target;
    private Vector3 startPos;
    private Quaternion startRot = Quaternion.identity;
    private Camera reflectionCamera;
    [SerializeField] private RoomOcclusion room;
    private bool shouldRender;

    public void Start()
    {
        reflectionCamera = GetComponent<Camera>();
        // Kept disabled so it draws only through the explicit Render call.
        reflectionCamera.enabled = false;
        startPos = transform.position;
        startRot = transform.rotation;
        shouldRender = true;
    }

    private void LateUpdate()
    {
        RenderReflection();
    }

    private void RenderReflection()
    {
        if (!WELVERENGraphics.Reflections) return;
        if (myFrame) myFrame.enabled = false;
        if (!((room != null && room.IsActiveForAnyCamera() && room.viaCharacterOrSpectator))) return;
        Camera mainCamera = room.GetFirstCamera();
        if (mainCamera == null) return;
        Update_FOVEffect(mainCamera);
        
        if (target == null)
        {
            // Created on first render under the shared targets parent and reused afterwards.
            target = new GameObject("ReflectionTarget").transform;
            target.transform.parent = HierarchyManager.Targets;
            target.position = transform.position;
        }
        if (!ignoreRotationEffect)
        {
            // Aims at a point 0.425 below the main camera, then mirrors the yaw by negating the Y
            // angle.
            target.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y - 0.425f, mainCamera.transform.position.z);
            transform.LookAt(target);
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, -transform.eulerAngles.y, transform.eulerAngles.z);
            // At rotateIntensity 0.6 the rotation ends 60% of the way back to the start rotation.
            transform.rotation = Quaternion.Lerp(transform.rotation, startRot, rotateIntensity);
        }

        reflectionCamera.Render();
        if (myFrame) myFrame.enabled = true;
    }

    private void Update_FOVEffect(Camera cam)
    {
        if (!fovEffect) return;
        // Distance minus near clip, over far clip, picks the FOV: t 0.5 gives 65 with the default
        // 38..92 range; Lerp clamps t to 0..1.
        reflectionCamera.fieldOfView = Mathf.Lerp(fovMinMax.y, fovMinMax.x, (Vector3.Distance(cam.transform.position, reflectionCamera.transform.position) - reflectionCamera.nearClipPlane) / reflectionCamera.farClipPlane);
    }

}
