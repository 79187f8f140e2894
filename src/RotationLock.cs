/*
 * Each LateUpdate resets the chosen local Euler angles to zero and keeps the other axes, which
 * undoes any rotation that earlier updates put on those axes.
 */
using UnityEngine;

public class RotationLock : MonoBehaviour
{
    public bool lockLocalX;
    public bool lockLocalY;
    public bool lockLocalZ;

    Transform myTransform;
    void Start()
    {
        myTransform = transform;
    }

    private void LateUpdate()
    {
        myTransform.localEulerAngles = new Vector3(lockLocalX ? 0 : myTransform.localEulerAngles.x, 
            lockLocalY ? 0 : myTransform.localEulerAngles.y, 
            lockLocalZ ? 0 : myTransform.localEulerAngles.z);
    }
}
