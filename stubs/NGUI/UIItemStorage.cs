// Stand-in for UIItemStorage of NGUI's inventory example: a bag of maxItemCount item places. At
// start it lays out copies of its slot template in a grid of maxRows by maxColumns and ties each
// copy's UIStorageSlot to its place.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	public int maxRows = 4;
	public int maxColumns = 4;
	/// <summary>The slot object copied for each place (it carries a UIStorageSlot).</summary>
	public GameObject template;
	public int spacing = 128;
	public int padding = 10;

	List<InvGameItem> mItems = new List<InvGameItem>();

	/// <summary>The items by place, null where a place is empty.</summary>
	public List<InvGameItem> items
	{
		get
		{
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot) => (slot >= 0 && slot < items.Count) ? items[slot] : null;

	/// <summary>Puts the item (or nothing) into the place and returns what was there; a place out
	/// of range refuses it, returning the item.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= items.Count) return item;
		InvGameItem prev = items[slot];
		mItems[slot] = item;
		return prev;
	}

	void Start()
	{
		if (template == null) return;
		int count = 0;
		for (int y = 0; y < maxRows && count < maxItemCount; ++y)
			for (int x = 0; x < maxColumns && count < maxItemCount; ++x, ++count)
			{
				GameObject go = Instantiate(template, transform);
				go.name = template.name + " " + count;
				go.transform.localPosition = new Vector3(padding + (x + 0.5f) * spacing, -padding - (y + 0.5f) * spacing, 0f);
				UIStorageSlot slot = go.GetComponent<UIStorageSlot>();
				if (slot != null) { slot.storage = this; slot.slot = count; }
			}
	}
}
