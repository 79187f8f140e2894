/*
 * Serializable pair of control message strings and control sprite entries. The getters return the
 * very arrays the constructor stored, not copies, so edits made through them change this object.
 */
using System;
using UnityEngine;

[Serializable]
public class ControlVisual
{
    [SerializeField] private string[] controlMessages;
    [SerializeField] private GameControlSprite.Control[] controlSprites;

    public ControlVisual(string[] initMessages, GameControlSprite.Control[] initControls)
    {
        controlMessages = initMessages;
        controlSprites  = initControls;
    }

    public string[] GetMessages()
    {
        return controlMessages;
    }

    public GameControlSprite.Control[] GetSprites()
    {
        return controlSprites;
    }
}
