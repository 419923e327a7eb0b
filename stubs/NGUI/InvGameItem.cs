// Stand-in for InvGameItem of NGUI's inventory example: one item the player owns, made from a
// base item, with a quality and an item level that shape its name and colour.
using System;
using UnityEngine;

[Serializable]
public class InvGameItem
{
	/// <summary>Twelve grades, worst to best; Sturdy is the plain one.</summary>
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	static readonly Color[] qualityColors =
	{
		new Color(0.4f, 0.2f, 0.2f), new Color(1f, 0f, 0f), new Color(0.4f, 0.4f, 0.4f), new Color(0.7f, 0.7f, 0.7f),
		new Color(1f, 1f, 1f), new Color(0.6f, 1f, 0.6f), new Color(0.3f, 1f, 0.3f), new Color(0.2f, 0.8f, 0.8f),
		new Color(0.3f, 0.5f, 1f), new Color(0.7f, 0.4f, 1f), new Color(1f, 0.5f, 1f), new Color(1f, 0.6f, 0.1f),
	};

	[SerializeField] int mBaseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	InvBaseItem mBaseItem;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID => mBaseItemID;

	/// <summary>The base item, looked up by ID in the databases when not given.</summary>
	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
			return mBaseItem;
		}
	}

	/// <summary>"Quality Name" (plain name for Sturdy items); null without a base item.</summary>
	public string name
	{
		get
		{
			InvBaseItem bi = baseItem;
			if (bi == null) return null;
			return quality == Quality.Sturdy ? bi.name : quality + " " + bi.name;
		}
	}

	/// <summary>The colour of its quality.</summary>
	public Color color => qualityColors[Mathf.Clamp((int)quality, 0, qualityColors.Length - 1)];

	public override string ToString() => (name ?? "?") + " (level " + itemLevel + ")";
}
