/*
 * Shows its object by growing it from zero to the scale it had at Awake, after an optional delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleOnEnable : MonoBehaviour
{
    public float scaleTime = 0.1f;
    private Vector3 startScale;

    private void Awake()
    {
        startScale = transform.localScale;
    }

    public void EnableScale(float waitTime)
    {
        transform.localScale = Vector3.zero;
        // The object is activated before StartCoroutine, since Unity cannot start coroutines on an
        // inactive object.
        gameObject.SetActive(true);
        StartCoroutine(Scale(waitTime));
    }

    private IEnumerator Scale(float time)
    {
        yield return new WaitForSeconds(time);

        // With scaleTime 0.1, inverseTime is 10, so growth takes 0.1 seconds; Lerp clamps any
        // overshoot to the full scale.
        float timer = 0, inverseTime = 1 / scaleTime;
        while (timer < 1)
        {
            timer += Time.deltaTime * inverseTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, startScale, timer);
            yield return null;
        }
    }
}
