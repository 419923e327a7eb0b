// Stand-in for NGUI's TweenAlpha: fades the UIRect (widget) on its object between from and to.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect Target => GetComponent<UIRect>();

	public float value
	{
		get { UIRect r = Target; return r != null ? r.alpha : 1f; }
		set { UIRect r = Target; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}
