/*
 * Animates a heartbeat trace by moving this object: it slides right while beats are pending, and
 * for each beat it rises, falls below the baseline and rises back. Update calls Xmovement, which
 * starts the HeartBeat coroutine for a sweep of cur_BPM beats. Once timesThrough reaches cur_BPM,
 * Xmovement clears the line, applies next_BPM and returns the object to startPos. The two share
 * inCoroutine: Xmovement sets it to start a sweep and clears it to end one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class Heartbeat : MonoBehaviour
    {
        public GameObject heartbeatSensor;

        public TrailRenderer trailRenderer;
        public LineRenderer lineRenderer;
        public float horizontalSpeed;
        public float verticalSpeed = 400;

        public float verticalTime = .5f;

        public Transform startPos;
        public float startingHeight = 467f;

        /// <summary>
        /// Counts beats per sweep rather than per minute. A new value in next_BPM only takes over
        /// between sweeps.
        /// </summary>
        public float cur_BPM = 0f;
        public float next_BPM = 0f;
        /// <summary>
        /// Pause before and after each beat; the first beat of a sweep waits only half of it
        /// beforehand.
        /// </summary>
        public float TimetoWait = 0f;
        public bool inCoroutine = false;
        public int timesThrough = 0;

        public bool FirstTime = true;

        void Awake()
        {
            // The first run of the coroutine only does the warm-up: after 0.25 seconds it has set
            // both beat counts to 2 and timesThrough to 2.
            StartCoroutine(HeartBeat(heartbeatSensor, cur_BPM));
        }

        // Update is called once per frame
        void Update()
        {
            Xmovement(heartbeatSensor);
        }

        void Xmovement(GameObject heartbeatSensor)
        {
            Debug.Log("HURDURUDJSADJS");
            // Waits until the warm-up clears FirstTime. After that, each frame with beats pending
            // moves right and starts one sweep if none is running.
            if (cur_BPM != timesThrough && FirstTime != true)
            {
                transform.Translate(transform.right * horizontalSpeed * Time.deltaTime);

                if (!inCoroutine)
                {
                    inCoroutine = true;
                    StartCoroutine(HeartBeat(heartbeatSensor, cur_BPM));
                }
            }

            // Reached when a sweep has finished, or when the warm-up has just set both counts to
            // 2; either way the object resets to the start for the next sweep.
            if (cur_BPM == timesThrough)
            {
                if (cur_BPM != next_BPM)
                {
                    cur_BPM = next_BPM;
                }

                lineRenderer.positionCount = 0;
                timesThrough = 0;
                // Clearing this also stops any stroke loop of a coroutine that is still running,
                // at that loop's next check.
                inCoroutine = false;
                transform.localPosition = startPos.localPosition;
            }
        }

        IEnumerator HeartBeat(GameObject heartbearSensor, float BPM)
        {
            if (FirstTime)
            {
                trailRenderer.time = 0;
                cur_BPM = 2;
                next_BPM = 2;
                yield return new WaitForSeconds(0.25f);
                FirstTime = false;
                timesThrough = 2;
            }

            // The loop reads the cur_BPM field, so it ends after cur_BPM beats; with 2,
            // timesThrough goes 0, 1, 2.
            while (cur_BPM != timesThrough)
            {
                if (timesThrough == 0)
                {
                    Debug.Log("Divided");
                    yield return new WaitForSeconds(TimetoWait / 2);
                }
                else
                {
                    Debug.Log("NOT DIVIDED");
                    yield return new WaitForSeconds(TimetoWait);
                }

                verticalTime = .4f;
                float t = verticalTime;
                // One beat at verticalSpeed 400: up 160 units in 0.4 s, down 240 in 0.6 s to 80
                // below, then up 80 in 0.2 s back to the baseline, give or take frame timing.
                while (t > 0 && inCoroutine)
                {
                    yield return null;
                    transform.Translate(transform.up * verticalSpeed * Time.deltaTime);
                    t -= Time.deltaTime;
                }

                verticalTime = .6f;
                t = verticalTime;
                while (t > 0 && inCoroutine)
                {
                    yield return null;
                    transform.Translate(-transform.up * verticalSpeed * Time.deltaTime);
                    t -= Time.deltaTime;
                }

                verticalTime = .2f;
                t = verticalTime;
                while (t > 0 && inCoroutine)
                {
                    yield return null;
                    transform.Translate(transform.up * verticalSpeed * Time.deltaTime);
                    t -= Time.deltaTime;
                }

                // Trailing half pause. The first beat totals TimetoWait plus the 1.2 s of strokes;
                // later beats total 1.5 TimetoWait plus 1.2 s.
                yield return new WaitForSeconds(TimetoWait / 2);

                timesThrough += 1;

            }
        }
    }
}
