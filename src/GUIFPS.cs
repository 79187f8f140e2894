/*
 * Shows a smoothed frame rate in large on-screen text and refreshes the number four times a
 * second.
 */
using UnityEngine;

public class GUIFPS : MonoBehaviour
{
    GUIStyle style = new GUIStyle();
    Rect r;

    float timer;
    private float deltaTime;
    private float fps;

    void Start()
    {
        r = new Rect(0, 120, 500, 120);
        style.fontSize = 120;
    }

    void Update()
    {
        timer += Time.deltaTime;
        // Moves the average 10% toward each new frame time; with steady 0.016 s frames it settles
        // at 0.016, which displays as 62.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        if (timer >= 0.25f)
        {
            fps = (1.0f / deltaTime);
            timer = 0.0f;
        }
    }

    void OnGUI()
    {
        r.y = 120;
        GUI.TextArea(r, ((int)fps).ToString(), style);
        r.y = 240;
    }
}
