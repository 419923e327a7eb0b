// Stand-in for TouchScript's gesture base (TouchScript.Gestures.Gesture): a MonoBehaviour that
// follows one touch of Input each frame and raises StateChanged as its state moves. Continuous
// gestures end in Ended, which is also Recognized. In place of the hit test on the object's
// collider, a gesture takes the touches that go down inside its touchArea (the whole screen by
// default).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public GestureStateChangeEventArgs(Gesture.GestureState state, Gesture.GestureState previousState) { State = state; PreviousState = previousState; }
		public Gesture.GestureState State { get; private set; }
		public Gesture.GestureState PreviousState { get; private set; }
	}

	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState { Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		GestureState state = GestureState.Possible;
		public GestureState State
		{
			get { return state; }
			protected set
			{
				PreviousState = state;
				state = value;
				StateChanged?.Invoke(this, new GestureStateChangeEventArgs(value, PreviousState));
			}
		}
		public GestureState PreviousState { get; private set; }
		public Vector2 ScreenPosition { get; protected set; }
		public Vector2 PreviousScreenPosition { get; protected set; }

		/// <summary>Stand-in only: the part of the screen (0 to 1 on each axis) whose new touches this gesture takes.</summary>
		public Rect touchArea = new Rect(0f, 0f, 1f, 1f);

		int finger = -1;
		Vector2 last;

		void Update()
		{
			if (finger < 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch t = Input.GetTouch(i);
					if (t.phase != TouchPhase.Began || !touchArea.Contains(new Vector2(t.position.x / Screen.width, t.position.y / Screen.height))) continue;
					finger = t.fingerId;
					if (state != GestureState.Possible) { PreviousState = state; state = GestureState.Possible; }
					PreviousScreenPosition = ScreenPosition = last = t.position;
					TouchBegan(t.position);
					break;
				}
				return;
			}
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				if (t.fingerId != finger) continue;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) break;
				if (t.position != last) { last = t.position; TouchMoved(t.position); }
				return;
			}
			finger = -1;
			TouchEnded();
		}

		/// <summary>The followed touch went down at a point.</summary>
		protected virtual void TouchBegan(Vector2 position) { }
		/// <summary>The followed touch moved to a new point.</summary>
		protected virtual void TouchMoved(Vector2 position) { }
		/// <summary>The followed touch was lifted.</summary>
		protected virtual void TouchEnded() { }
	}
}

// TSJoystick names this namespace too; its PanGesture is the one in TouchScript.Gestures.
namespace TouchScript.Gestures.Simple
{
}
