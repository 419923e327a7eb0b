// Stand-in for NGUI's UIPlayTween: plays the tweens of a target object (and its children when
// asked) of one tween group, when called or on NGUI's OnClick.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	/// <summary>The object whose tweens play; this object when not set.</summary>
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	/// <summary>Play on OnClick, forward, as NGUI's default trigger does.</summary>
	public bool playOnClick = true;

	void OnClick() { if (enabled && playOnClick) Play(true); }

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
			if (tw.tweenGroup == tweenGroup) tw.Play(forward);
	}
}
