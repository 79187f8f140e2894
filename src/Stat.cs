/*
 * Fills an image bar and an optional text label from a percentage, where 100 means full.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Stat
{
    public Image bar;
    public Text text;

    public void Update(float val)
    {
        bar.fillAmount = val / 100f;
        if (text)
        {
            text.text = Mathf.Round(val).ToString() + "%";
        }
    }
}
