// Stand-in for InvEquipment of NGUI's inventory example: the items a character wears, one per
// slot; equipping shows the item's model on the attachment points of that slot.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	/// <summary>Worn items indexed by InvBaseItem.Slot (null where nothing is worn).</summary>
	public InvGameItem[] equippedItems => mItems;

	/// <summary>Puts the item into its own slot; returns what was there, or the item itself when it can't be worn.</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		InvBaseItem bi = item?.baseItem;
		if (bi == null) { Debug.LogWarning("Can't equip an item without a base item"); return item; }
		return Replace(bi.slot, item);
	}

	/// <summary>Puts the item (or nothing) into the slot and returns what was there. An item made for
	/// another slot is refused: it is returned and nothing changes.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem bi = item?.baseItem;
		if (slot == InvBaseItem.Slot.None || slot >= InvBaseItem.Slot._LastDoNotUse) return item;
		if (item != null && (bi == null || bi.slot != slot)) return item;

		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;

		foreach (InvAttachmentPoint ap in GetComponentsInChildren<InvAttachmentPoint>(true))
			if (ap.slot == slot) ap.Attach(bi != null ? bi.attachment : null);
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (mItems == null || slot <= InvBaseItem.Slot.None || slot >= InvBaseItem.Slot._LastDoNotUse) return null;
		return mItems[(int)slot];
	}
}
