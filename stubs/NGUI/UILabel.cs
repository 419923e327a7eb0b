// Stand-in for NGUI's UILabel: a text widget with a bitmap (UIFont) or dynamic (Font) font.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = string.Empty;
	[SerializeField] UIFont mFont;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }

	/// <summary>A bitmap font; setting one replaces the dynamic font.</summary>
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; if (value != null) mTrueTypeFont = null; } }

	/// <summary>A dynamic font; setting one replaces the bitmap font.</summary>
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; if (value != null) mFont = null; } }

	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
}
