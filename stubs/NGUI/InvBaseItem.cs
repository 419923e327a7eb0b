// Stand-in for InvBaseItem of NGUI's inventory example: an item kind as listed in a database.
using System;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	/// <summary>Where the item is worn; _LastDoNotUse only counts the slots.</summary>
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	/// <summary>The item's ID inside its database (the low 16 bits of a full item ID).</summary>
	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public Color color = Color.white;
	public string iconName = string.Empty;
	/// <summary>The model shown at the wearer's attachment point of this slot.</summary>
	public GameObject attachment;
}
