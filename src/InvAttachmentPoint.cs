using UnityEngine;

/// <summary>
/// Inventory system's version of an attachment point. Used alongside UIItemSlot_Equipment to make
/// some object active as soon as an equipment is something is put on on. It's similar in function
/// to the EquipmentSlot script, but only changes one object's active status.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified game object to the bone.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab again returns the existing child without making a new one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				// The old child is always removed, so passing null clears the attachment.
				GameObject.Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = GameObject.Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				// After parenting, reset the local transform so the child sits exactly on this
				// point and takes on its rotation and scale.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
