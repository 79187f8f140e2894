/*
 * Moves an object from one marker's position to another's when Play is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlideAnimation : MonoBehaviour
{
    public GameObject toAnimate;
    public Transform startPos, endPos;

    public float speed = 2f;

    public void Play()
    {
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        float timer = 0;

        while (timer <= 1)
        {
            // A speed of 2 completes the move in about half a second; afterwards the position
            // snaps to the end marker to remove any overshoot.
            timer += Time.deltaTime * speed;
            toAnimate.transform.position = Vector3.Lerp(startPos.position, endPos.position, timer);
            yield return null;
        }

        toAnimate.transform.position = endPos.position;
    }

}
