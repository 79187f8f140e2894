/*
 * Debug helper on a camera. P saves a supersized screenshot. O swaps to this camera and, when
 * freezeTime is set, also pauses time; while paused, the right arrow steps one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Screenshot : MonoBehaviour
{
    public string screenShotName = "FileName";
    public bool freezeTime;

    private bool timeFrozen = false;
    private Camera m_camera;
    private List<Camera> tempCams;
    // Start is called before the first frame update
    void Start()
    {
        m_camera = GetComponent<Camera>();
        tempCams = new List<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            // A factor of 8 renders at eight times the screen resolution; the relative path goes
            // into a Screenshots folder.
            ScreenCapture.CaptureScreenshot("Screenshots/" + screenShotName + ".png", 8);
            Debug.Log("Screenshot saved!");
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            if (freezeTime)
            {
                timeFrozen = !timeFrozen;
                Time.timeScale = timeFrozen ? 0.0f : 1.0f;

                // A new watcher starts on every toggle; when unfreezing, timeFrozen is already
                // false, so the new one exits at once.
                StartCoroutine(FrozenTime());
            }

            CameraSwap();
        }
    }

    private void CameraSwap()
    {
        Camera[] hiddenCams = FindObjectsOfType<Camera>();

        // An empty list means no swap is active, so every enabled camera is switched off and
        // remembered and then only this one is turned on; the next call reverses that.
        if (tempCams.Count == 0)
        {
            for (int i = 0; i < hiddenCams.Length; i++)
            {
                if (hiddenCams[i].enabled)
                {
                    tempCams.Add(hiddenCams[i]);
                    hiddenCams[i].enabled = false;
                }
            }

            m_camera.enabled = true;
        }
        else
        {
            m_camera.enabled = false;

            for (int i = 0; i < tempCams.Count; i++)
            {
                tempCams[i].enabled = true;
            }

            tempCams.Clear();
        }
    }

    IEnumerator FrozenTime()
    {
        while (timeFrozen)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                StartCoroutine(TimeStep());
            }
            

            yield return null;
        }
    }

    IEnumerator TimeStep()
    {
        // Lets time advance for one frame, then pauses it again.
        Time.timeScale = 1.0f;

        yield return null;

        Time.timeScale = 0.0f;

    }
}
