/*
 * Serializable snapshot of a map's room toggles; the constructor copies each Room so edits never
 * reach the source Map_Data.
 */
using UnityEngine;

[System.Serializable]
public class Map_JSON
{
    public Map_Data.Room[] rooms;

    public Map_JSON(Map_Data data)
    {
        rooms = new Map_Data.Room[data.rooms.Length];
        for (int i = 0; i < rooms.Length; i++)
        {
            rooms[i] = new Map_Data.Room(data.rooms[i]);
        }
    }
}
