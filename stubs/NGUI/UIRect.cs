// Stand-in for NGUI's UIRect: the base of everything NGUI draws, with an alpha that parents pass on;
// it gives the host UICamera's hit test (touches reach visible widgets only).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>UICamera's hit test: a widget on the object must be visible; an object without one
	/// (a bare collider) is reached unless a UIRect above it is faded out.</summary>
	static UIRect()
	{
		Host.NGUIHit = go =>
		{
			UIWidget w = go.GetComponent<UIWidget>();
			if (w != null) return w.isVisible;
			UIRect r = go.GetComponentInParent<UIRect>();
			return r == null || r.finalAlpha >= 0.001f;
		};
	}

	/// <summary>This rectangle's own alpha.</summary>
	public abstract float alpha { get; set; }

	/// <summary>The alpha it is shown with: its own times that of every UIRect above it.</summary>
	public float finalAlpha
	{
		get
		{
			float a = alpha;
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) a *= r.alpha;
			}
			return a;
		}
	}
}
