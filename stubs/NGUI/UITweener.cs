// Stand-in for NGUI's UITweener: the base of the tweens. An enabled tween advances each frame
// (in real time unless ignoreTimeScale is off), samples its value, and when a one-shot run ends
// it disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Where the run is, 0 (from) to 1 (to).</summary>
	[SerializeField] float mFactor;
	/// <summary>1 when playing forward, -1 when playing in reverse.</summary>
	[SerializeField] float mDirection = 1f;
	float mDelayLeft;
	bool mStarted;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }
	public float direction => mDirection;

	void Start() { Sample(mFactor, false); }

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f) { mDelayLeft -= dt; if (mDelayLeft > 0f) return; dt = -mDelayLeft; }
		float step = duration > 0f ? dt / duration : 1f;
		mFactor += step * mDirection;
		bool finished = false;
		if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor); }
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
			mFactor = Mathf.Clamp01(mFactor);
		}
		else if (mFactor >= 1f || mFactor <= 0f) { mFactor = Mathf.Clamp01(mFactor); finished = true; }
		Sample(mFactor, finished);
		if (finished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	/// <summary>Plays toward "to" (forward) or back toward "from", from where it is now.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mStarted = false;
		enabled = true;
		if (duration <= 0f) Update();
	}
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Puts the tween back at the start of its current direction.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);
}
