using UnityEngine;

/// <summary>
/// Inventory system's version of an item slot. You can put it on buttons and other objects you want to use as item slots.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// With no equipment set, the slot shows as empty.
	/// </summary>
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, the offered item is handed back unchanged and nothing is taken.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
