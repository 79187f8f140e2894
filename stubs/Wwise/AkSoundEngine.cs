// Stand-in for Wwise's AkSoundEngine: plays nothing; records the events posted, the RTPC values and switches set and the StopAll calls (a null GameObject means global).
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<(string Name, uint Id, GameObject Target)> Posted = new List<(string, uint, GameObject)>();
    public static readonly Dictionary<(string Name, GameObject Target), float> RTPCs = new Dictionary<(string, GameObject), float>();
    public static readonly Dictionary<(string Group, GameObject Target), string> Switches = new Dictionary<(string, GameObject), string>();
    public static readonly List<GameObject> Stopped = new List<GameObject>();
    static uint lastPlayingId;

    static AkSoundEngine()
    {
        EngineLoop.OnReset += () =>
        {
            Posted.Clear();
            RTPCs.Clear();
            Switches.Clear();
            Stopped.Clear();
        };
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
    {
        Posted.Add((in_pszEventName, 0, in_gameObjectID));
        // Every post succeeds here and gets the next id: 1, 2, 3 and on. Wwise returns 0 when an
        // event cannot be posted, which never happens in this class.
        return ++lastPlayingId;
    }

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
    {
        Posted.Add((null, in_eventID, in_gameObjectID));
        return ++lastPlayingId;
    }

    public static void SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID = null)
    {
        RTPCs[(in_pszRtpcName, in_gameObjectID)] = in_value;
    }

    public static void SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
    {
        Switches[(in_pszSwitchGroup, in_gameObjectID)] = in_pszSwitchState;
    }

    public static void StopAll(GameObject in_gameObjectID = null)
    {
        Stopped.Add(in_gameObjectID);
    }
}
