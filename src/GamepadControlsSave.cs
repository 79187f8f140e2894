/*
 * Stores one party member's joystick bindings as Rewired map JSON, together with an invert flag
 * and mouse sensitivity. There are two strings: one for controllers that expose a template and one
 * for those that do not. Save serialises the last active joystick's Default map into the matching
 * string and then asks the member to write its save. OnUpdatedOrLoaded later feeds each string
 * back to every connected joystick of the same kind.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;

[System.Serializable]
public class GamepadControlsSave : SaveFile
{
    [System.Serializable]
    public class ControllerControlSave
    {
        public Rewired.AxisRange axisRange;
        public int elementIdentifierId;
        public ControllerElementType controllerElementType;
        public KeyCode keyCode;
        public ModifierKeyFlags modifierKeyFlags;
        public int actionId;
        public Pole axisContribution;
        public bool invert;
        public int elementMapId;

        public ControllerControlSave(AxisRange range, int elementIdentifierId,ControllerElementType controllerElementType, KeyCode keyCode, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, bool invert, int elementMapId)
        {
            this.axisRange = range;
            this.elementIdentifierId = elementIdentifierId;
            this.controllerElementType = controllerElementType;
            this.keyCode = keyCode;
            this.modifierKeyFlags = modifierKeyFlags;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.elementMapId = elementMapId;
            this.invert = invert;
        }

    }

    public bool invertY = false;
    public float mouseSensitivity = 3;

    public string templateSaveJSON;
    public string unknownSaveJSON;

    Dictionary<string, Dictionary<string, ControllerControlSave>> templateSaves;

    public GamepadControlsSave()
    {
        mouseSensitivity = 3;
        templateSaves = new Dictionary<string, Dictionary<string, ControllerControlSave>>();
    }
    public void Save(PartyMember party_member)
    {
        // Only the joystick used most recently is read, so with two pads connected only one pad's
        // layout is saved.
        Controller c = party_member.RewiredPlayer.controllers.GetLastActiveController(ControllerType.Joystick);

        // If no joystick was ever active, nothing is written and SaveGame is not called.
        if (c == null)
            return;


        //this will only be different for the first pc player.
        if (c.templateCount > 0)
        {
            // Reads the map from the "Default" category and "Default" layout; every map this class
            // saves uses the same pair.
            templateSaveJSON = party_member.RewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, c.id, "Default", "Default").ToJsonString();
        }
        else //mobile + generic controls - makes sure no conflict if player swaps between mobile + PC - no effect on save
        { 
            unknownSaveJSON = party_member.RewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, c.id, "Default", "Default").ToJsonString();
        }

        // Writes the whole save after the JSON string changes.
        party_member.SaveGame();
    }
    public void OnUpdatedOrLoaded(PartyMember partyMember)
    {

        Player p = partyMember.RewiredPlayer;
        if (p.controllers.joystickCount > 0)
        {
            // Each joystick gets whichever string matches its kind, so two template pads both
            // receive the same saved layout.
            for (int i = 0; i < p.controllers.joystickCount; i++)
            {
                OnScreenLog.Add("LOADING CONTROLS FOR JOYSTICK: " + i);
                Controller c = p.controllers.Joysticks[i];
                if (c.templateCount > 0)
                {
                    // An empty string leaves the joystick on the maps it already has.
                    if (!string.IsNullOrEmpty(templateSaveJSON))
                    {
                        p.controllers.maps.AddMapFromJson(ControllerType.Joystick, c.id, templateSaveJSON);
                    }
                } 
                else //setting defaults - needs to happen for all controls
                {                
                    if (!string.IsNullOrEmpty(unknownSaveJSON)) 
                    {
                        p.controllers.maps.AddMapFromJson(ControllerType.Joystick, c.id, unknownSaveJSON);
                    }
                }
            }
        }
    }
    public void InvertY(bool state)
    {
        Debug.Log("setting y invert state to be: " + state);
        invertY = state; 
    }
    public void SetSensitivity(float sensitivity)
    {
        mouseSensitivity = sensitivity;
    }
    public override void RestoreDefaults()
    {

    }
}
