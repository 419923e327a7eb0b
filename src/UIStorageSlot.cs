using UnityEngine;

/// <summary>
/// Inventory system's version of an item slot. You can put it on buttons and other objects you want to use as item slots.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// With no storage set, the slot shows as empty.
	/// </summary>
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no storage, the offered item is returned as is, so nothing is taken.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
