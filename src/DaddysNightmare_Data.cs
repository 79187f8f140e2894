/*
 * Asset holding a skybox material, sky, equator and ground colours, an object spawner and item
 * data references for one game mode.
 */
using UnityEngine;
using WELVEREN;

[CreateAssetMenu(menuName = "ScriptableObjects/Gamemode/DaddysNightmare_Data")]
public class DaddysNightmare_Data : ScriptableObject
{
    public Material skyBox;
    public Color skyColor, equatorColor, groundColor;
    public DaddysNightmareObjectSpawner objectSpawner;
    public Item_Data babyItems;
    public Item_Resources_Data daddyWand, flashlight;

}
