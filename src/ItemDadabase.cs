/*
 * Builds a list of buttons for every item in the item data. When one is picked, it spawns that
 * item's prefab, frozen, at the item viewer's spawn point and shows its detail panel. Rows are
 * pooled: existing ones are renamed and missing ones are instantiated, so reloading reuses earlier
 * rows.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using WELVEREN;

public class ItemDadabase : MonoBehaviour
{
	public GameObject itemList;
	public GameObject itemDetail;

	public Transform itemListParent;
	public ItemDadabase_ItemElement itemElementPrefab;
	private List<ItemDadabase_ItemElement> itemElementPool;

	public TextMeshProUGUI itemName;
	public TextMeshProUGUI healthValue;
	public TextMeshProUGUI sicknessValue;
	public TextMeshProUGUI energyValue;

	private Item currentlyLoadedItem;
	private GameObject cur;

	// Use this for initialization
	void Start ()
	{
		itemElementPool = new List<ItemDadabase_ItemElement>();

		ReloadList();
	}

	private void ReloadList()
	{
		for (int i = 0; i < Scriptables.instance.item_Data.itemResourceData.Count; i++)
		{
			// Rows are created only past the current pool size; existing rows keep their objects
			// and just get a new name and index.
			if (i >= itemElementPool.Count)
			{
				ItemDadabase_ItemElement ele = Instantiate(itemElementPrefab.gameObject).GetComponent<ItemDadabase_ItemElement>();
				ele.SetName(Scriptables.instance.item_Data.itemResourceData[i].itemName, i);
				ele.gameObject.name = "ItemElement_" + i.ToString();
				ele.gameObject.SetActive(true);
				ele.transform.parent = itemListParent;
				ele.transform.LocalReset();

				itemElementPool.Add(ele);
			}
			else
			{
				itemElementPool[i].SetName(Scriptables.instance.item_Data.itemResourceData[i].itemName, i);
			}
		}

	}

	public void LoadItemMenu(int itemNumber)
	{
		itemList.SetActive(false);
		// The previous item's object is destroyed before the new one spawns, so only one preview
		// exists at a time.
		if (currentlyLoadedItem != null)
		{
			cur = currentlyLoadedItem.gameObject;
		}
		if (cur != null)
		{
			Destroy(cur);
		}
		currentlyLoadedItem = (Instantiate(Resources.Load(Scriptables.instance.item_Data.itemResourceData[itemNumber].prefabPath, typeof(GameObject))) as GameObject).GetComponent<Item>();
		currentlyLoadedItem.GetRigidbody().isKinematic = true;
		// Kinematic, with frozen position and rotation and the Item component disabled, so the
		// preview stays still where it is placed.
		currentlyLoadedItem.GetRigidbody().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
		currentlyLoadedItem.enabled = false;
		currentlyLoadedItem.transform.position = ItemViewer.instance.itemSpawnPoint.position;
		currentlyLoadedItem.transform.rotation = ItemViewer.instance.itemSpawnPoint.rotation;

		itemName.text = Scriptables.instance.item_Data.itemResourceData[itemNumber].itemName;

		itemDetail.SetActive(true);
	}
}
