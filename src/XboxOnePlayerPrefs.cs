/*
 * Keeps player preferences in memory in three separate maps for strings, floats and ints, with get
 * and set calls shaped like PlayerPrefs; the values last only as long as the static maps do.
 */
using System.Collections.Generic;
using UnityEngine;

public static class XboxOnePlayerPrefs
{
    private static Dictionary<string, string> stringMap = new Dictionary<string, string>();
    private static Dictionary<string, float> floatMap = new Dictionary<string, float>();
    private static Dictionary<string, int> intMap = new Dictionary<string, int>();

    public static void SetString(string key, string value)
    {
        // Overwrites any earlier value for the key in this map only, so the same key may also hold
        // a float and an int.
        stringMap[key] = value;
    }

    public static void SetFloat(string key, float value)
    {
        floatMap[key] = value;
    }

    public static void SetInt(string key, int value)
    {
        intMap[key] = value;
    }

    /// <summary>
    /// Returns defaultValue, which is null unless given, when the key was never set as a string.
    /// </summary>
    public static string GetString(string key, string defaultValue = null)
    {
        if (stringMap.ContainsKey(key))
        {
            return stringMap[key];
        }

        return defaultValue;
    }

    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        if (floatMap.ContainsKey(key))
        {
            return floatMap[key];
        }

        return defaultValue;
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        if (intMap.ContainsKey(key))
        {
            return intMap[key];
        }

        return defaultValue;
    }

    public static void Save()
    {
    }

    public static void FillDictionaries()
    {
    }

    /// <summary>
    /// True if the key exists in any of the three maps, whatever its type.
    /// </summary>
    public static bool HasKey(string key)
    {
        if (stringMap.ContainsKey(key))
        {
            return true;
        }
        if (floatMap.ContainsKey(key))
        {
            return true;
        }
        if (intMap.ContainsKey(key))
        {
            return true;
        }

        return false;
    }
}
