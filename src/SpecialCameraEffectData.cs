/*
 * Asset holding one flag, useAmbientOcclusion, set in the Inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialCameraEffectData", menuName = "Scriptables/SpecialCameraEffectData", order = 101)]
public class SpecialCameraEffectData : ScriptableObject
{
    public bool useAmbientOcclusion;
}
