/*
 * Awake builds two named display toggles with value 1. Reset resets both, so Awake must run first.
 */
using UnityEngine;

[System.Serializable]
public class GameplayOptions
{
    public ToggleOption preferWide;
    public ToggleOption useBlackBars;

    public void Awake()
    {
        preferWide = new ToggleOption("PreferWide", 1);
        useBlackBars = new ToggleOption("UseBlackBars", 1);
    }

    public void Reset()
    {
        preferWide.Reset();
        useBlackBars.Reset();
    }
}
