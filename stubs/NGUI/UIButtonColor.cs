// Stand-in for NGUI's UIButtonColor: tints the target widget by button state (normal, hover,
// pressed, disabled) as NGUI's OnHover and OnPress events come in.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// <summary>The object whose widget is tinted; this object when not set.</summary>
	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = Color.grey;
	[SerializeField] protected Color mDefaultColor = Color.white;
	[SerializeField] protected State mState = State.Normal;
	[SerializeField] bool mInitDone;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mInitDone = true; mDefaultColor = value; if (mState == State.Normal) Apply(); }
	}

	/// <summary>The normal colour is the target widget's own colour, unless one was set.</summary>
	protected virtual void Awake() { Init(); }

	void Init()
	{
		if (mInitDone) return;
		UIWidget w = TargetWidget;
		if (w == null) return;
		mDefaultColor = w.color;
		mInitDone = true;
	}

	public State state { get { return mState; } set { SetState(value); } }

	public virtual void SetState(State s)
	{
		Init();
		mState = s;
		Apply();
	}

	protected UIWidget TargetWidget
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponent<UIWidget>() ?? go.GetComponentInChildren<UIWidget>();
		}
	}

	/// <summary>Shows the current state on the target.</summary>
	protected virtual void Apply()
	{
		UIWidget w = TargetWidget;
		if (w == null) return;
		switch (mState)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = mDefaultColor; break;
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (enabled && mState != State.Disabled) SetState(isOver ? State.Hover : State.Normal);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled && mState != State.Disabled) SetState(isPressed ? State.Pressed : State.Normal);
	}
}
