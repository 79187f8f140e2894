/*
 * Describes a cosmetic with its prefab, icon and text, and checks it against a party member's
 * saved profile and customization.
 */
using UnityEngine;
using WELVEREN;

[CreateAssetMenu(fileName = "Character_Skin_Data", menuName = "Scriptables/Character_Skin_Data", order = 1)]
public class Skin_Data : ScriptableObject
{
    public GameObject SkinPrefab;
    public bool UseSkinColor = true;
    [SerializeField] string SkinPath;
    public Sprite Icon;
    [SerializeField] string IconPath;
    public string skinDisplayName;
    public string skinDescription;
    public string UnlockDescription;
    public ProfileSave.StatId StatId;
    public int StatValueRequirement;

    public bool IsUnlocked(PartyMember member)
    {
        // Unlocked once the profile stat reaches the threshold; for example, a requirement of 5
        // passes at 5 or more.
        return member.GameSaveData.profileSave.GetStatValue(StatId) >= StatValueRequirement;
    }

    public bool IsEquipped(PartyMember member, CharacterType type)
    {
        // Equipped items are saved by display name, so a match in the skin, hat or glasses slot of
        // the given character counts, and any other type returns false.
        if (type == CharacterType.Daddy) return member.GameSaveData.CustomizationSave.dadSkinName == skinDisplayName || member.GameSaveData.CustomizationSave.dadHatName == skinDisplayName || member.GameSaveData.CustomizationSave.dadGlassesName == skinDisplayName;
        if (type == CharacterType.Baby) return member.GameSaveData.CustomizationSave.babySkinName == skinDisplayName || member.GameSaveData.CustomizationSave.babyHatName == skinDisplayName || member.GameSaveData.CustomizationSave.babyGlassesName == skinDisplayName;

        return false;
    }
}
