// Stand-in for UIItemSlot of NGUI's inventory example: the base of equipment and storage slots.
// It shows the observed item (icon, label, background tint) and swaps items through one carried
// item shared by all slots: a click or drag start picks the slot's item up, a click or drop on a
// slot puts the carried item there and carries what was there. A slot that refuses the item
// leaves it carried.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UIWidget background;
	public UILabel label;
	public AudioClip grabSound;
	public AudioClip placeSound;
	public AudioClip errorSound;

	static InvGameItem mDraggedItem;
	static UIItemSlot() { Host.ResetExtras += () => mDraggedItem = null; }

	InvGameItem mItem;
	bool mShown;
	string mText = string.Empty;
	Color mBackgroundColor = Color.white;

	/// <summary>The item carried between slots now, or null.</summary>
	public static InvGameItem draggedItem => mDraggedItem;

	/// <summary>The item this slot shows.</summary>
	protected abstract InvGameItem observedItem { get; }

	/// <summary>Puts the item into the slot's place; returns the item that was there.</summary>
	protected abstract InvGameItem Replace(InvGameItem item);

	void Start() { Refresh(); }

	void OnClick()
	{
		if (mDraggedItem != null) OnDrop(null);
		else if (observedItem != null) PickUp();
	}

	void OnDrag(Vector2 delta)
	{
		if (mDraggedItem == null && observedItem != null) PickUp();
	}

	void OnDrop(GameObject go)
	{
		if (mDraggedItem == null) return;
		InvGameItem item = Replace(mDraggedItem);
		if (item == mDraggedItem) { NGUITools.PlaySound(errorSound); return; }
		NGUITools.PlaySound(item != null ? grabSound : placeSound);
		mDraggedItem = item;
		Refresh();
	}

	void PickUp()
	{
		mDraggedItem = Replace(null);
		if (mDraggedItem != null) NGUITools.PlaySound(grabSound);
		Refresh();
	}

	void Update()
	{
		if (observedItem != mItem || !mShown) Refresh();
	}

	/// <summary>Shows the observed item: icon sprite and colour, name on the label, quality tint.</summary>
	void Refresh()
	{
		if (!mShown)
		{
			// The label's text and the background colour as set up are what an empty slot shows.
			if (label != null) mText = label.text;
			if (background != null) mBackgroundColor = background.color;
			mShown = true;
		}
		InvGameItem item = observedItem;
		mItem = item;
		InvBaseItem bi = item?.baseItem;
		if (label != null) label.text = item != null ? item.name : mText;
		if (icon != null)
		{
			icon.enabled = bi != null;
			if (bi != null) { icon.spriteName = bi.iconName; icon.color = bi.color; }
		}
		if (background != null) background.color = item != null ? item.color : mBackgroundColor;
	}
}
