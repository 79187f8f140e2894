/*
 * Stores the saved volume levels and classic-music flag, and pushes the volumes to the sound
 * engine as RTPC values. Master is sent as stored, while music, SFX and character voice are each
 * scaled by master as a percentage. Changing master alone does not resend the other three;
 * OnUpdated reapplies all four, master first.
 */
using UnityEngine;
using WELVEREN;

[System.Serializable]
public class AudioSave : SaveFile
{
    public float masterVolume;
    public float musicVolume;
    public float sfxVolume;
    public float characterVolume;
    public bool ClassicMusic;

    /// <summary>
    /// A new save starts from RestoreDefaults: master, character and SFX at 100, and music at 50.
    /// </summary>
    public AudioSave()
    {
        RestoreDefaults();
    }

    public AudioSave(AudioSave toCopy)
    {
        masterVolume = toCopy.masterVolume;
        characterVolume = toCopy.characterVolume;
        musicVolume = toCopy.musicVolume;
        sfxVolume = toCopy.sfxVolume;
        ClassicMusic = toCopy.ClassicMusic;
    }

    public override void RestoreDefaults()
    {
        masterVolume = characterVolume = sfxVolume = 100;
        musicVolume = 50;
        ClassicMusic = false;
    }

    public void SetMasterVolume(float volume)
    {
        masterVolume = volume;
        SoundManager.SetRTPC("master_volume", masterVolume);
    }

    public void SetMusicVolume(float volume)
    {
        musicVolume = volume;
        // For example, music 50 with master 80 sends 50 * (80 / 100) = 40.
        SoundManager.SetRTPC("music_volume", musicVolume * (masterVolume / 100));
    }

    public void SetSfxVolume(float volume)
    {
        sfxVolume = volume;
        SoundManager.SetRTPC("sfx_volume", sfxVolume * (masterVolume / 100));
    }

    public void SetCharacterVoiceVolume(float volume)
    {
        characterVolume = volume;
        SoundManager.SetRTPC("CharacterVoice", characterVolume * (masterVolume / 100));
    }

    public void OnUpdated(PartyMember partyMember)
    {
        // Only the party member with GameId 0 applies audio; for any other member this returns
        // without touching the engine.
        if(partyMember.GameId != 0)
        {
            return;
        }
        SetMasterVolume(masterVolume);
        SetMusicVolume(musicVolume);
        SetSfxVolume(sfxVolume);
        SetCharacterVoiceVolume(characterVolume);
    }

    public override bool Equals(object obj)
    {
        // The runtime types must match exactly, so an instance of a subclass never compares equal.
        if(obj == null || base.GetType() != obj.GetType())
        {
            return false;
        }

        AudioSave other = (AudioSave)obj;

        return other.musicVolume == musicVolume && other.sfxVolume == sfxVolume && other.masterVolume == masterVolume && other.characterVolume == characterVolume && other.ClassicMusic == ClassicMusic;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
