/*
 * Serializable data plus a coroutine that eases a camera to a fixed pose.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired.ComponentControls;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WorldUI
{
    public Transform cameraTarget;
    public Transform menusParentTarget;

    /// <summary>
    /// The caller must run this coroutine. At the ×2 rate it moves the camera toward cameraTarget
    /// over about half a second, lerping from the pose the camera had at the start.
    /// </summary>
    public IEnumerator Activate(Transform cam)
    {
        float timer = 0;
        Vector3 startPos = cam.transform.position;
        Quaternion startRot = cam.transform.rotation;
        while (timer < 1)
        {
            cam.transform.position = Vector3.Lerp(startPos, cameraTarget.position, timer);
            cam.transform.rotation = Quaternion.Lerp(startRot, cameraTarget.rotation, timer);
            timer += Time.deltaTime * 2;
            yield return null;
        }
    }

    public void DeactivateUI()
    {
            
    }

}
