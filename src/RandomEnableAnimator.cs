/*
 * Turns off this object's Animator at start and turns it back on after a random delay of up to
 * five seconds, so copies begin animating out of step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomEnableAnimator : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        StartCoroutine(RandomReenableAnimator());
    }

    IEnumerator RandomReenableAnimator()
    {
        anim.enabled = false;
        yield return new WaitForSeconds(Random.Range(0f, 5f));
        anim.enabled = true;
    }
}
