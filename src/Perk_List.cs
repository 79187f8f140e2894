/*
 * Ordered array of perks whose positions serve as perk ids for lookup, reverse lookup and icon
 * loading.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Perks/Perk_List", order = 1)]
public class Perk_List : ScriptableObject
{
    public Perk_Data[] perks;

    public Perk_Data GetPerk(int perkId)
    {
        // Out-of-range ids give null rather than throwing.
        if (perkId < 0 || perkId >= perks.Length) return null;

        return perks[perkId];
    }

    public int IndexOf(Perk_Data perk)
    {
        for(int i = 0; i < perks.Length; i++)
        {
            if (perks[i] == perk) return i;
        }

        return -1;
    }

    public Sprite GetIcon(int id)
    {
        // -1 means no perk, so there is no icon.
        if (id == -1) return null;

        return Resources.Load<Sprite>(GetPerk(id).PerkIconPath);
    }
}
