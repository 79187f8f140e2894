/*
 * Keeps one party member's keyboard and mouse bindings as Rewired map JSON, along with invert and
 * sensitivity values. SaveAll serialises both Default maps and writes the save. OnUpdatedOrLoaded
 * adds the maps back to the player's keyboard and mouse when each is present.
 */
using Rewired;
using UnityEngine;
using WELVEREN;

[System.Serializable]
public class KeyboardControlsSave : SaveFile
{
    public bool invertY = false;
    public float mouseSensitivity = 1;

    public string keyBoardMapJSON;
    public string mouseMapJSON;


    public KeyboardControlsSave()
    {
        mouseSensitivity = 1;
        // With empty strings, a fresh save adds no maps on load and the player keeps the maps it
        // already has.
        keyBoardMapJSON = mouseMapJSON = string.Empty;
    }

    public void SaveAll(PartyMember partyMember)
    {
        Player p = partyMember.RewiredPlayer;
        // Reads from the "Default" category and layout, the same pair the gamepad save uses.
        keyBoardMapJSON = p.controllers.maps.GetMap(ControllerType.Keyboard, p.controllers.Keyboard.id, "Default", "Default").ToJsonString();
        mouseMapJSON = p.controllers.maps.GetMap(ControllerType.Mouse, p.controllers.Mouse.id, "Default", "Default").ToJsonString();
        partyMember.SaveGame();
    }

    public override void RestoreDefaults()
    {
        //not in this file.
    }

    public void OnUpdatedOrLoaded(PartyMember p)
    {
        Player player = p.RewiredPlayer;

        Rewired.Keyboard keyboard = player.controllers.Keyboard;
        Rewired.Mouse mouse = player.controllers.Mouse;

        // Each map is restored on its own, so a missing mouse still lets the keyboard map load.
        if (keyboard != null && !string.IsNullOrEmpty(keyBoardMapJSON))
        {
            player.controllers.maps.AddMapFromJson(ControllerType.Keyboard, keyboard.id, keyBoardMapJSON);
        }

        if (mouse != null && !string.IsNullOrEmpty(mouseMapJSON)) {
            player.controllers.maps.AddMapFromJson(ControllerType.Mouse, mouse.id, mouseMapJSON);
        }
    }

    public void InvertY( bool state ) {
        invertY = state;
    }
    public void SetSensitivity( float sensitivity ) {
        mouseSensitivity = sensitivity;
    }
}
