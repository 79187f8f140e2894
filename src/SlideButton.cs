/*
 * Toggles a panel between slid-out and slid-in states. Sliding out plays the slide animation,
 * shows one group of objects, disables touch buttons and shrinks another group to zero. Sliding
 * back reverses the objects and buttons but does not play the animation. The state flag flips only
 * when the coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired.ComponentControls;
using UnityEngine;

public class SlideButton : MonoBehaviour
{
    public SlideAnimation toSlide;
    public GameObject[] enableOnSlide;
    public GameObject[] disableOnSlide;
    public TouchButton[] toDisable;

    private bool slidOut = false;
    public float speedToDisable = 4f;

    public void Slide()
    {
        StartCoroutine(SlideAnim());
    }

    IEnumerator SlideAnim()
    {
        float timer = 0;

        if (!slidOut)
            toSlide.Play();

        while (timer < 1)
        {
            // Yielding first means the first changes appear one frame after Slide is called.
            yield return null;

            if (slidOut)
            {
                foreach (var disable in enableOnSlide)
                    disable.SetActive(false);
                foreach (var disable in toDisable)
                    disable.interactable = true;

                foreach (var disable in disableOnSlide)
                    disable.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
            }
            else
            {
                foreach (var disable in enableOnSlide)
                    disable.SetActive(true);
                foreach (var disable in toDisable)
                    disable.interactable = false;

                foreach (var disable in disableOnSlide)
                    disable.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer);
            }

            // A speedToDisable of 4 makes the transition take about a quarter second.
            timer += Time.deltaTime * speedToDisable;
        }

        // Scales snap to exact end values, since the last lerp step can stop short of them.
        if (slidOut)
            foreach (var disable in disableOnSlide)
                disable.transform.localScale = Vector3.one;
        else
            foreach (var disable in disableOnSlide)
                disable.transform.localScale = Vector3.zero;


        slidOut = !slidOut;
    }

    public void WaitToSlide()
    {
        StartCoroutine(YieldSlide());
    }

    /// <summary>
    /// Delays Slide by one frame.
    /// </summary>
    IEnumerator YieldSlide()
    {
        yield return null;
        Slide();
    }
}
