/*
 * ScriptableObject describing one map: its Resources path for network lookup, its layout prefab,
 * scene and display names, a picture and the default room list. Room is serializable so its on/off
 * flags can be copied into Map_JSON and carried through JsonUtility.
 */
using Homebrew;
using UnityEngine.SceneManagement;
using WELVEREN;

using UnityEngine;

[CreateAssetMenu(fileName = "MapInfo", menuName = "Scriptables/Map_Info")]
public class Map_Data : ScriptableObject
{
    /// <summary>
    /// Has to match the asset's path under a Resources folder, because MapSettings loads the asset
    /// with Resources.Load using this string.
    /// </summary>
    public string DataPath = "Map/TheHouse_Data";
    public MapLayout mapLayout_prefab;
    public string mapName = "";
    public string loadName = "TheHouse_Scene";
    public string displayName = "Home";
    public Sprite picture;

    public Room[] rooms;

    [System.Serializable]
    public class Room
    {
        public string RoomName;
        public bool isOn = true;

        /// <summary>
        /// This copy constructor lets settings objects edit their own Room instances without
        /// touching the rooms in the asset.
        /// </summary>
        public Room(Room toCopy)
        {
            RoomName = toCopy.RoomName;
            isOn = toCopy.isOn;
        }

        public Room(string RoomName, bool isOn)
        {
            this.RoomName = RoomName;
            this.isOn = isOn;
        }
    }
}
