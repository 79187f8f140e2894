/*
 * Describes a perk and answers two questions for a party member: whether their profile stat meets
 * the unlock threshold, and whether the perk sits in one of the two saved perk slots for a
 * character type.
 */
using UnityEngine;
using WELVEREN;

[CreateAssetMenu(menuName = "Scriptables/Perks/Perk_Data", order = 1)]
public class Perk_Data : ScriptableObject
{
    public string PerkName;
    public string PerkIconPath = @"Perks\";
    [TextArea]
    public string PerkDescription = "Description of perk";
    public string UnlockDescription;
    public ProfileSave.StatId StatId;
    public int StatValueRequirement;

    /// <summary>
    /// Logs and returns false at each missing link in the member-to-profile chain instead of
    /// throwing.
    /// </summary>
    public bool IsUnlocked(PartyMember member) 
    { 
        if (member == null) { 
            Debug.LogError("MEMEBER IS NULL"); 
            return false; 
        }

        if (member.GameSaveData == null) 
        { 
            Debug.LogError("GAME SVE IS NULL"); 
            return false; 
        }

        if (member.GameSaveData.profileSave == null) 
        { 
            Debug.LogError("PROFILE SAVE IS NULL"); 
            return false; 
        }

        return member.GameSaveData.profileSave.GetStatValue(StatId) >= StatValueRequirement; 
    }

    public bool IsEquipped(Perk_List list, PartyMember member, CharacterType type) 
    {
        // Slots store positions in the perk list, so index 3 counts as equipped if either slot
        // holds 3.
        int i = list.IndexOf(this);

        int a = type == CharacterType.Baby ? member.GameSaveData.CustomizationSave.babyPerkOne : member.GameSaveData.CustomizationSave.daddyPerkOne;
        int b = type == CharacterType.Baby ? member.GameSaveData.CustomizationSave.babyPerkTwo : member.GameSaveData.CustomizationSave.daddyPerkTwo;

        return i == a || i == b;
    }
}
