/*
 * On click, equips the assigned InvEquipment with a random item from the first InvDatabase list,
 * giving it random quality and a level within the base item's range; nothing happens without
 * equipment or with an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script used to instantiate an item inside the equipment system.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int max = 12;

		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];
		InvGameItem newItem = new InvGameItem(index, baseItem);
		newItem.quality = (InvGameItem.Quality)Random.Range(0, max);
		newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(newItem);
	}
}
