/*
 * Array of skins searched linearly, either by reference or by display name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character_Skin_Data", menuName = "Scriptables/Character_Skin_List", order = 1)]
public class Skin_List : ScriptableObject
{
    public Skin_Data[] skins;

    public bool Contains(Skin_Data data)
    {
        for (int i = 0; i < skins.Length; i++)
        {
            // Compares asset references, not names.
            if (skins[i] == data)
                return true;
        }

        return false;
    }

    public Skin_Data GetSkinByName(string displayName)
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i].skinDisplayName.Equals(displayName))
                return skins[i];
        }

        // Unknown names fall back to the first skin, so GetIcon returns that skin's icon rather
        // than null.
        return skins[0];
    }

    public Sprite GetIcon(string displayName)
    {
        return GetSkinByName(displayName).Icon;
    }
}
