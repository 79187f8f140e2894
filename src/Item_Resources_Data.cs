/*
 * Describes one purchasable item: a display name, a Resources path to its prefab, an icon and a
 * read-only cost that defaults to 10.
 */
using UnityEngine;
using WELVEREN;

[CreateAssetMenu(fileName = "Item_Resources_Data", menuName = "Scriptables/Item_Resources_Data", order = 100)]
public class Item_Resources_Data : ScriptableObject
{
    public string itemName = "";
    public string prefabPath = "";

    [SerializeField] int itemCost = 10;
    public int ItemCost
    {
        get
        { return itemCost; }
    }

    public Sprite icon;

    public Item LoadItem()
    {
        return Resources.Load<Item>(prefabPath);
    }
}
