/*
 * Shows an icon with a line of text, then fades both out and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    public Image pic;
    public Text info;

    /// <summary>
    /// The caller must run this coroutine. It shows both fully opaque, waits the given seconds,
    /// fades over about one second, then deactivates the popup.
    /// </summary>
    public IEnumerator DisplayPopup(Sprite icon, string info, float time)
    {
        gameObject.SetActive(true);
        pic.sprite = icon;
        this.info.text = info;
        Color c = pic.color;
        c.a = 1f;
        pic.color = c;
        this.info.color = new Color(this.info.color.r, this.info.color.g, this.info.color.b, 1f);
        yield return new WaitForSeconds(time);
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            c.a = Mathf.Lerp(1, 0f, timer);
            pic.color = c;
            // The text takes the image's colour with the faded alpha, not its own colour.
            this.info.color = c;
            yield return null;
        }
        gameObject.SetActive(false);
    }

}
