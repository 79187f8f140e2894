/*
 * Weather asset that runs the base load step and then spawns a new copy of its heatwave prefab
 * each time OnLoaded is called.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Weather/Heatwave")]
public class HeatWave_Data : Weather_Data
{
    public WELVEREN.HeatWave_Object Heatwave_Prefab;

    public override void OnLoaded()
    {
        base.OnLoaded();

        Instantiate<WELVEREN.HeatWave_Object>(Heatwave_Prefab);
    }
}
