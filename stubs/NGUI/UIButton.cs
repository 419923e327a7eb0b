// Stand-in for NGUI's UIButton: on NGUI's OnClick it runs its onClick delegates while enabled;
// it swaps the target sprite and tint by state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>Called on click, as wired in the inspector.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite = string.Empty;
	public string hoverSprite = string.Empty;
	public string pressedSprite = string.Empty;
	public string disabledSprite = string.Empty;

	/// <summary>The sprite shown in the normal state.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value ?? string.Empty; if (mState == State.Normal) Apply(); }
	}

	/// <summary>Whether the button takes clicks; a disabled button shows its disabled look.</summary>
	public bool isEnabled
	{
		get { return enabled && mState != State.Disabled; }
		set
		{
			if (isEnabled == value) return;
			if (value) enabled = true;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	protected override void Apply()
	{
		base.Apply();
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UISprite sprite = go.GetComponent<UISprite>() ?? go.GetComponentInChildren<UISprite>();
		if (sprite == null) return;
		string name = mState == State.Hover ? hoverSprite : mState == State.Pressed ? pressedSprite : mState == State.Disabled ? disabledSprite : mNormalSprite;
		if (string.IsNullOrEmpty(name)) name = mNormalSprite;
		if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
