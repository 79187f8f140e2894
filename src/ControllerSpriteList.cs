/*
 * Maps button name strings to controller prompt sprites.
 */
using UnityEngine;

[System.Serializable]
public class ControllerSpriteList 
{
    public Sprite xButton;
    public Sprite aButton;
    public Sprite squareButton;

    public Sprite GetSprite(string buttonName)
    {
        switch (buttonName)
        {
            case "X":
                return xButton;
            case "Square":
                return squareButton;
        }

        // Any name other than "X" or "Square" yields null.
        return null;
    }
}
