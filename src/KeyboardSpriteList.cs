/*
 * Maps the keyboard key name "E" to its sprite; any other name gives null.
 */
using UnityEngine;

[System.Serializable]
public class KeyboardSpriteList
{
    public Sprite eButton;

    public Sprite GetSprite(string buttonName)
    {
        switch (buttonName)
        {
            case "E":
                return eButton;
        }
        return null;
    }
}
