/*
 * Static helpers that post Wwise events, RTPCs and switches through AkSoundEngine, using the
 * singleton's GameObject as the emitter when no target is given. The first instance takes the
 * static slot and later ones are destroyed. PlayLogoSceneSounds picks the menu theme from the
 * cached audio save and records that logo-scene setup ran. The distance-limited PlaySound overload
 * drops the event unless some active character's camera is close enough to the target.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public bool InitializedInLogoScene { get; private set; }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void PlayLogoSceneSounds()
    {
        if (WELVEREN.GameSaver.instance.GetCachedSave().AudioSave.ClassicMusic)
        {
            PlaySound("Play_ClassicTheme");
        }
        else
        {
            PlaySound(WELVEREN.StaticStrings.mainMenuMusic_Start);
        }

        InitializedInLogoScene = true;
    }

    private static bool inGameMusicPlaying;
    /// <summary>
    /// A static flag that other code sets and reads; nothing in this class changes it.
    /// </summary>
    public static bool InGameMusicIsPlaying { get { return inGameMusicPlaying; } set { inGameMusicPlaying = value; } }
    public static void PlaySound(string eventName, GameObject target = null)
    {
        // Empty event names are ignored, but a null name throws here when Equals is called on it.
        if (eventName.Equals(string.Empty)) return;

        if (target == null && instance)
        {
            target = instance.gameObject;
        }

        // If the target has an AkGameObj, its position is pushed to Wwise before the event is
        // posted.
        target?.GetComponent<AkGameObj>()?.SetPosition();

        AkSoundEngine.PostEvent(eventName, target);
    }

    public static void PlaySound(string eventName, float hardDistanceLimit, GameObject target = null)
    {
        if (eventName.Equals(string.Empty)) return;

        if(target == null && instance != null)
        {
            target = instance.gameObject;
        }

        // With no active characters nothing plays.
        if (WELVEREN.Character.ActiveCharacters.Count == 0) return;

        bool anyInRange = false;
        for (int i = 0; i < WELVEREN.Character.ActiveCharacters.Count; i++)
        {
            // Measures from the target to each character's current camera position. For example,
            // with a limit of 20 and cameras at 15 and 30 units, the sound plays because one
            // camera is in range.
            if (Vector3.Distance(target.transform.position, WELVEREN.Character.ActiveCharacters[i].cameras.GetCurrentPosition()) <= hardDistanceLimit) anyInRange = true;
        }
        if (!anyInRange) return;

        target.GetComponent<AkGameObj>()?.SetPosition();

        AkSoundEngine.PostEvent(eventName, target);
    }

    public static void PlaySound(uint eventId, GameObject target = null)
    {
        if (eventId.Equals(null)) return;

        if (target == null && instance)
        {
            target = instance.gameObject;
        }

        target.GetComponent<AkGameObj>()?.SetPosition();

        AkSoundEngine.PostEvent(eventId, target);
    }

    public static void SetRTPC(string rtpcName, float value, GameObject gameObj = null)
    {
        // Without an object the RTPC value is set globally; with an object it applies only to that
        // emitter.
        if (gameObj == null)
        {
            AkSoundEngine.SetRTPCValue(rtpcName, value);
        }
        else
        {
            AkSoundEngine.SetRTPCValue(rtpcName, value, gameObj);
        }
    }

    public static void SetSwitch(string switchName, string newSwitchState, GameObject target = null)
    {
        // Unity's bool conversion treats a destroyed object as null, so a destroyed target also
        // falls back to the singleton's object.
        AkSoundEngine.SetSwitch(switchName, newSwitchState, target ? target : instance.gameObject);
    }
}
