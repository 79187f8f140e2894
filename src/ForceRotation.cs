/*
 * Forces a target's local rotation to fixed Euler angles every late update, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ForceRotation : MonoBehaviour
{
    public Transform target;
    public Vector3 eulerAngleTarget;

    private void LateUpdate()
    {
        if (target)
        {
            target.localEulerAngles = eulerAngleTarget;
        }
    }
}
