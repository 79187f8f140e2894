/*
 * Clamps the object's local Y position between yLimit.x and yLimit.y each frame and leaves X and Z
 * untouched.
 */
using UnityEngine;

public class LocalPosLimit : MonoBehaviour
{
    public Vector2 yLimit = new Vector2(0, 1);

    Vector3 targetPos;

    // Update is called once per frame
    void Update()
    {
        targetPos = transform.localPosition;
        targetPos.y = Mathf.Clamp(targetPos.y, yLimit.x, yLimit.y);
        transform.localPosition = targetPos;
    }
}
