/*
 * A boolean setting stored in PlayerPrefs as 1 or 0 under its name, loaded on construction, with
 * defaultState used when no key exists.
 */
using UnityEngine;

[System.Serializable]
public class ToggleOption
{
    public bool isOn;
    private string name;
    private int defaultState;

    public ToggleOption(string newName, int newDefaultState)
    {
        name = newName;
        defaultState = newDefaultState;
        isOn = Load();
    }
    public void Set(bool input)
    {
        isOn = input;
        PlayerPrefs.SetInt(name, isOn ? 1 : 0);
    }
    public bool Load()
    {
        // Only a stored 1 reads as on; any other value reads as off.
        if ((PlayerPrefs.GetInt(name, defaultState) == 1) == true) { return true; }
        return false;
    }
    public void Reset()
    {
        PlayerPrefs.SetInt(name, defaultState);
        isOn = (defaultState == 1 ? true : false);
    }
}
