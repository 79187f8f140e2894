/*
 * Writes the current local clock time, in 12-hour form, into its text every frame.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class PhoneTime : MonoBehaviour
{
    private TextMeshProUGUI text;
    private int hour;

    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        text.text = GetPhoneTime();
    }

    private string GetPhoneTime()
    {
        // While a game mode instance exists, the text is blank.
        if (GameMode.instance != null)
        {
            return string.Empty;
        }

        hour = System.DateTime.Now.Hour;
        // 15:07 shows as "3:07"; hours 0 and 12 stay as they are, and minutes always have two
        // digits.
        if (hour > 12)
        {
            hour -= 12;
        }

        return hour.ToString() + ":" + System.DateTime.Now.Minute.ToString("00");
    }
}
