/*
 * Makes a Dictionary storable by Unity's serializer, which cannot store dictionaries. Before
 * serialization the entries are copied into parallel key and value arrays, and afterwards the
 * dictionary is rebuilt from them. Subclasses only decide how a value sits in the value array:
 * either directly or wrapped in a Storage holder.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private TKey[] m_keys;
    [SerializeField]
    private TValueStorage[] m_values;

    protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);
    protected abstract TValue GetValue(TValueStorage[] storage, int i);

    public SerializableDictionaryBase() : base()
    {
    }

    /// <summary>
    /// Reserves capacity for dict.Count entries before copying.
    /// </summary>
    public SerializableDictionaryBase(IDictionary<TKey, TValue> dict) : base(dict.Count)
    {
        foreach (var kvp in dict)
            this[kvp.Key] = kvp.Value;
    }

    /// <summary>
    /// Needed for .NET runtime serialization of Dictionary, which rebuilds the object through this
    /// constructor.
    /// </summary>
    protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }

    public void CopyFrom(IDictionary<TKey, TValue> dict)
    {
        this.Clear();
        foreach (var kvp in dict)
            this[kvp.Key] = kvp.Value;
    }

    public void OnAfterDeserialize()
    {
        // If either array is null or their lengths differ, the current contents are left as they
        // are.
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
        {
            this.Clear();
            int n = m_keys.Length;
            // Assigning through the indexer means a repeated key keeps its last value instead of
            // throwing.
            for (int i = 0; i < n; ++i)
                this[m_keys[i]] = GetValue(m_values, i);

            // The arrays are dropped after rebuilding, because OnBeforeSerialize recreates them
            // from the dictionary each time.
            m_keys = null;
            m_values = null;

        }
    }

    public void OnBeforeSerialize()
    {
        int n = this.Count;
        m_keys = new TKey[n];
        m_values = new TValueStorage[n];

        int i = 0;
        // Keys and values share index i, so m_keys[i] always pairs with m_values[i].
        foreach (var kvp in this)
        {
            m_keys[i] = kvp.Key;
            SetValue(m_values, i, kvp.Value);
            ++i;
        }
    }

}

[System.Serializable]
public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary() : base()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict)
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }

    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}

public static class SerializableDictionary
{
    /// <summary>
    /// Base holder whose concrete subclasses give the serializer a type to store values in.
    /// </summary>
    public class Storage<T>
    {
        public T data;
    }
}

[System.Serializable]
public class SerializableDictionary<TKey, TValue, TValueStorage> : SerializableDictionaryBase<TKey, TValue, TValueStorage> where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
    public SerializableDictionary() : base()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict)
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }

    protected override TValue GetValue(TValueStorage[] storage, int i)
    {
        return storage[i].data;
    }

    protected override void SetValue(TValueStorage[] storage, int i, TValue value)
    {
        // Each entry gets a fresh holder, so no two entries share a storage object.
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}
