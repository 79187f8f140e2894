/*
 * ScriptableObjectList finds assets by position or by name, returning null if none match;
 * Scriptables is a scene singleton that exposes shared data assets.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ScriptableObjects/ScriptableObjectList")]
public class ScriptableObjectList : ScriptableObject
{
    public List<ScriptableObject> Items;

    public ScriptableObject Get(int id)
    {
        if (id >= Items.Count || id < 0) return null;

        return Items[id];
    }

    public ScriptableObject GetByName(string n)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            // Returns the first asset whose name matches exactly.
            if (Items[i].name == n) return Items[i];
        }

        return null;
    }
}

public class Scriptables : MonoBehaviour
{
    public static Scriptables instance;

    public SpecialCameraEffectData specialCameraEffectData;

    public Item_Data item_Data;

    private void Awake()
    {
        // The first instance to wake is kept, and any later copy destroys its whole GameObject.
        if (instance == null) instance = this;
        else Destroy(gameObject);
    }
}
