/*
 * Mirrors a dropdown's selected index into an integer PlayerPrefs key, restoring it on Awake with
 * a default of 0 and saving to disk on each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownSavePlayerPref : MonoBehaviour
{
    public Dropdown dropDown;
    public string ppref = "MOBILECONTROLSTYLE";

    void Awake()
    {
        dropDown.value = PlayerPrefs.GetInt(ppref, 0);
    }

    public void Changed()
    {
        int val = dropDown.value;
        PlayerPrefs.SetInt(ppref, val);
        PlayerPrefs.Save();
    }
}
