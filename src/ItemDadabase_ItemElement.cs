/*
 * One row in the item list: SetName stores the label and item index, and OpenItemDetail asks the
 * parent ItemDadabase to load that index.
 */
using UnityEngine;
using TMPro;

public class ItemDadabase_ItemElement : MonoBehaviour
{
    public TextMeshProUGUI itemName;
    private ItemDadabase itemDadabase;
    private int itemNumber;

    // Use this for initialization
    void Start ()
	{
		itemDadabase = GetComponentInParent<ItemDadabase>();
	}

	public void SetName(string name, int number)
	{
		itemName.text = name;
		itemNumber = number;
	}

	public void OpenItemDetail()
	{
		itemDadabase.LoadItemMenu(itemNumber);
	}
}
