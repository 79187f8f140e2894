/*
 * Maps input binding names to prompt sprites, with separate maps for keyboard and mouse,
 * Xbox-style pads and PlayStation pads. The first instance to Awake becomes the static singleton
 * and parses its inspector GUID strings once. GetSprite picks a map from the Rewired controller
 * type and, for joysticks, from whether the device's instance GUID is in that parsed list. It
 * returns null when no instance exists, no controller is passed, the controller type has no map,
 * or the key is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class KeyToSpriteMap : MonoBehaviour
{
    [Serializable]
    public class KeyMap : SerializeableDictionary<string, Sprite> { };

    private static KeyToSpriteMap instance; // Singleton instance

    [SerializeField]
    private KeyMap keyboardMap;

    [SerializeField]
    private KeyMap xboxMap;

    [SerializeField]
    private KeyMap playstationMap;

    [SerializeField]
    private List<string> sonyGuidStrings = new List<string>();
    /// <summary>
    /// Parsed form of sonyGuidStrings, filled only on the singleton in Awake and compared against
    /// each joystick's deviceInstanceGuid.
    /// </summary>
    List<Guid> sonyGuis = new List<Guid>();

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;

            // I know this would probably be better to do every time someone accesses the dictionary
            // this is once per game start so seems more efficient
            for (int i = 0; i < sonyGuidStrings.Count; i++)
            {
                // The Guid constructor throws FormatException on a malformed string, and any
                // entries after it are then left unparsed.
                sonyGuis.Add(new Guid(sonyGuidStrings[i]));
            }
        }
        else
        {
            // The whole GameObject of a duplicate is destroyed, so a later map never replaces the
            // data of the first instance.
            Destroy(gameObject);
        }
    }

    // Static method to access the dictionary from anywhere
    public static Sprite GetSprite(string key, Rewired.Controller c)
    {
        if(instance == null || c == null)
        {
            return null;
        }

        if (c.type == Rewired.ControllerType.Keyboard || c.type == Rewired.ControllerType.Mouse)
            return GetKeyboardSprite(key);
        else if (c.type == Rewired.ControllerType.Joystick)
        {
            // Any joystick whose GUID is not in the Sony list falls back to the Xbox sprites,
            // including pads that were never listed.
            if (instance.sonyGuis.Contains(c.deviceInstanceGuid))
            {
                return GetPlaystationSprite(key);
            }
            else
            {
                return GetXboxSprite(key);
            }
        }

        // Controller types other than keyboard, mouse and joystick get no sprite.
        return null;
    }

    private static Sprite GetKeyboardSprite(string key)
    {
        // The ContainsKey guard returns null for an unbound key instead of letting the indexer
        // throw KeyNotFoundException.
        if (!instance.keyboardMap.ContainsKey(key)) return null;

        return instance.keyboardMap[key];
    }

    private static Sprite GetXboxSprite(string key)
    {
        if (!instance.xboxMap.ContainsKey(key)) return null;

        return instance.xboxMap[key];
    }

    private static Sprite GetPlaystationSprite(string key)
    {
        if (!instance.playstationMap.ContainsKey(key)) return null;

        return instance.playstationMap[key];
    }
}
