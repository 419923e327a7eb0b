// Stand-in for NGUI's UISprite: a sprite by name from an atlas, with a fill amount for bars.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = string.Empty;
	[SerializeField] float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? string.Empty; } }

	/// <summary>How much of a filled sprite shows, 0 to 1.</summary>
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
