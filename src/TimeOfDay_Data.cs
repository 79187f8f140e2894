/*
 * Asset pairing a daytime or nighttime flag with the skybox material used for that time.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/TimeOfDay")]
public class TimeOfDay_Data : ScriptableObject
{
    public enum TimeOfDay
    {
        Daytime = 0,
        Nighttime = 1
    }

    public TimeOfDay _TimeOfDay;

    public Material skyBox;
}
