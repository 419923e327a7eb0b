// Stand-in for NGUI's UIRect: the base of everything NGUI draws, with an alpha that parents pass on.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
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
