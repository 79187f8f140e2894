/*
 * Shifts the object along world up by the given amount on each call.
 */
using UnityEngine;

public class Move : MonoBehaviour
{

    public void MoveYPosition(float movement)
    {
        transform.position += movement * Vector3.up;
    }

}
