/*
 * The root save record, grouping the profile, gameplay, graphics, audio, customization and control
 * sections with the last local game mode and server region. It is rebuilt from UTF-8 JSON bytes
 * with JsonUtility. OnUpdated passes a party member to every section so each one can apply its
 * settings. The constructor does not create the keyboard and gamepad sections; the lowercase
 * accessors create them on first read.
 */
using System;
using UnityEngine;
using WELVEREN;

[System.Serializable]
public class GameSaveData
{
    public ProfileSave profileSave;
    public GameplaySave GameplaySave;
    public GraphicsSave GraphicsSave;
    public AudioSave AudioSave;
    public CustomizationSave CustomizationSave;

    /// <summary>
    /// Read through this accessor, not the field, so that a null field is replaced by an empty
    /// keyboard save first.
    /// </summary>
    public KeyboardControlsSave keyboardControls { get {if(KeyboardControls == null){ KeyboardControls = new KeyboardControlsSave(); } return KeyboardControls; } }
    public KeyboardControlsSave KeyboardControls;
    /// <summary>
    /// Like keyboardControls, this replaces a null gamepad field with an empty save before
    /// returning it.
    /// </summary>
    public GamepadControlsSave gamepadControls { get {if(GamepadControls == null){ GamepadControls = new GamepadControlsSave(); } return GamepadControls; } }
    public GamepadControlsSave GamepadControls;

    public MobileControlsSave MobileControls;

    public string LastLocalGameMode = string.Empty;
    public string SelectedRegion = "us";

    public GameSaveData()
    {
        GameplaySave = new GameplaySave();
        GraphicsSave = new GraphicsSave();
        AudioSave = new AudioSave();
        CustomizationSave = new CustomizationSave();
        MobileControls = new MobileControlsSave();
        profileSave = new ProfileSave();
    }

    /// <summary>
    /// Decodes the bytes as UTF-8 text and parses that JSON into a new instance.
    /// </summary>
    public static GameSaveData JSONBytesToGameSave(byte[] arr)
    {
        return JsonUtility.FromJson<GameSaveData>(System.Text.Encoding.UTF8.GetString(arr));
    }

    public void OnUpdated(WELVEREN.PartyMember partyMember)
    {
        // The control sections are reached through the accessors, so a null controls field is
        // created here before it is used.
        GameplaySave.OnUpdatedOrLoaded(partyMember);
        GraphicsSave.OnUpdated(partyMember);
        AudioSave.OnUpdated(partyMember);
        CustomizationSave.OnUpdated(partyMember);
        profileSave.OnUpdated(partyMember);
        keyboardControls.OnUpdatedOrLoaded(partyMember);
        gamepadControls.OnUpdatedOrLoaded(partyMember);
    }

    /// <summary>
    /// Reapplies only the gamepad bindings for this member, without touching the other sections.
    /// </summary>
    public void UpdateGamepadControls(PartyMember partyMember)
    {
        gamepadControls.OnUpdatedOrLoaded(partyMember);
    }

    public override bool Equals(object obj)
    {
        if (obj == null || base.GetType() != obj.GetType())
        {
            return false;
        }

        GameSaveData other = (GameSaveData)obj;

        if (other == null)
        {
            Debug.Log("G IS FOKING NULKL");
        }
        else if (this == null)
        {
            Debug.Log("this is foking null");
        }

        // Equality compares only these five sections. Controls, the last game mode and the region
        // do not take part.
        return
            other.GameplaySave.Equals(GameplaySave) &&
            other.GraphicsSave.Equals(GraphicsSave) &&
            other.AudioSave.Equals(AudioSave) &&
            other.CustomizationSave.Equals(CustomizationSave) &&
            other.profileSave.Equals(profileSave);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public void SetLastGamemode(string GamemodeName)
    {
        LastLocalGameMode = GamemodeName;
    }

    /// <summary>
    /// The summary lists both win counts from the profile stats and both skin names, one per line.
    /// </summary>
    public override string ToString()
    {
        string retval = string.Empty;
        retval += "Baby wins: " + profileSave.GetStatValue(ProfileSave.StatId.Baby_Wins) + "\n";
        retval += "Daddy wins: " + profileSave.GetStatValue(ProfileSave.StatId.Daddy_Wins) + "\n";
        retval += "Baby skin: " + CustomizationSave.babySkinName + "\n";
        retval += "Daddy skin: " + CustomizationSave.dadSkinName + "\n";
        return retval;
    }
}
