// Stand-in for InvDatabase of NGUI's inventory example: a list of base items under a database ID.
// A full item ID is (databaseID << 16) | id16; the databases of the scene are found by ID.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mAll = new List<InvDatabase>();

	static InvDatabase() { Host.ResetExtras += () => mAll.Clear(); }

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The enabled databases of the scene, in the order they came.</summary>
	public static InvDatabase[] list
	{
		get
		{
			mAll.RemoveAll(db => db == null);
			return mAll.ToArray();
		}
	}

	void OnEnable() { if (!mAll.Contains(this)) mAll.Add(this); }
	void OnDisable() { mAll.Remove(this); }

	InvBaseItem GetItem(int id16)
	{
		foreach (InvBaseItem item in items)
			if (item != null && item.id16 == id16) return item;
		return null;
	}

	/// <summary>The base item of a full item ID, or null.</summary>
	public static InvBaseItem FindByID(int id32)
	{
		int dbID = (id32 >> 16) & 0xFFFF;
		foreach (InvDatabase db in list)
			if (db.databaseID == dbID) return db.GetItem(id32 & 0xFFFF);
		return null;
	}
}
