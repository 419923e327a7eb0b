/*
 * Builds items from a fixed list of database IDs when the component starts and equips them on this
 * object's InvEquipment, adding one if it is missing. Each ID found in InvDatabase gets a random
 * quality and level, and then the component removes itself.
 */
using UnityEngine;

/// <summary>
/// Script used to instantiate a list of items inside the Inventory System.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment inv = GetComponent<InvEquipment>();
			if (inv == null) inv = gameObject.AddComponent<InvEquipment>();

			int max = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int iid = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(iid);

				if (baseItem != null)
				{
					InvGameItem newItem = new InvGameItem(iid, baseItem);
					// Random.Range with ints excludes the upper bound, so quality is 0 to 11.
					newItem.quality = (InvGameItem.Quality)Random.Range(0, max);
					newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					inv.Equip(newItem);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + iid);
				}
			}
		}

		Destroy( this );
	}
}
