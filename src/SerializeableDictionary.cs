/*
 * Dictionary that Unity can fill from two parallel serialized lists, with the entries rebuilt
 * after each deserialization.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializeableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> keys = new List<TKey>();
    [SerializeField]
    private List<TValue> values = new List<TValue>();

    // Called when serializing the dictionary
    public void OnBeforeSerialize()
    {
    }

    // Called when deserializing the dictionary
    public void OnAfterDeserialize()
    {
        Clear();

        // If the counts differ, the dictionary is left empty. For example, 3 keys and 2 values
        // give no entries at all.
        if (values.Count != keys.Count)
        {
            return;
        }

        for (int i = 0; i < keys.Count; i++)
        {
            // Pairs entries by index; Add throws if the key list holds the same key twice.
            Add(keys[i], values[i]);
        }
    }
}
