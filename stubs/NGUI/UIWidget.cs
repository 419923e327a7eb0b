// Stand-in for NGUI's UIWidget: colour, alpha and draw depth of a drawn element (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>Shown: enabled, on an active object, and not fully faded out.</summary>
	public bool isVisible => isActiveAndEnabled && finalAlpha > 0.001f;
}
