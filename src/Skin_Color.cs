/*
 * Wraps a single gradient used for skin colors.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/SkinColor")]
public class Skin_Color : ScriptableObject
{
    public Gradient skinColorGradient;
}
