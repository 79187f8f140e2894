/*
 * Moves a target transform within a fixed local box, scaling each step by moveSpeed and keeping x
 * and y between -0.5 and 0.5.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomViewport : MonoBehaviour
{
    public Transform toClamp;
    public float moveSpeed = 1f;

    private Vector3 localPos;

    void Awake()
    {
        localPos = Vector3.zero;
    }

    public void Move(float xMove, float yMove)
    {
        // z is forced to 0. For example, x 0.4 plus a move of 0.2 at speed 1 gives 0.6, which is
        // clamped back to 0.5.
        localPos.Set(localPos.x + xMove * moveSpeed, localPos.y + yMove * moveSpeed, 0);
        localPos.x = Mathf.Clamp(localPos.x, -0.5f, 0.5f);
        localPos.y = Mathf.Clamp(localPos.y, -0.5f, 0.5f);
        toClamp.transform.localPosition = localPos;
    }

    public Vector3 GetViewPosition()
    {
        // Returns the world position, not the clamped local offset.
        return toClamp.position;
    }
}
