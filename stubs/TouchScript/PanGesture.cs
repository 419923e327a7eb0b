// Stand-in for TouchScript's PanGesture: a touch that moves past a small threshold begins the pan
// (Began, then Changed with the movement so far), every further move is Changed with its deltas,
// and lifting the touch ends it (Ended, which is Recognized). World deltas are screen pixels seen
// through a UI camera of orthographic size 1 (the screen's height is 2 world units).
using UnityEngine;

namespace TouchScript.Gestures
{
	public class PanGesture : Gesture
	{
		[SerializeField]
		float movementThreshold = 10f;

		Vector2 start;

		public Vector2 ScreenDeltaPosition { get; private set; }
		public Vector3 WorldDeltaPosition { get; private set; }

		protected override void TouchBegan(Vector2 position) { start = position; }

		protected override void TouchMoved(Vector2 position)
		{
			bool panning = State == GestureState.Began || State == GestureState.Changed;
			if (!panning && (position - start).magnitude < movementThreshold) return;
			PreviousScreenPosition = panning ? ScreenPosition : start;
			ScreenPosition = position;
			ScreenDeltaPosition = position - PreviousScreenPosition;
			WorldDeltaPosition = (Vector3)(ScreenDeltaPosition * (2f / Screen.height));
			if (!panning) State = GestureState.Began;
			State = GestureState.Changed;
		}

		protected override void TouchEnded()
		{
			ScreenDeltaPosition = Vector2.zero;
			WorldDeltaPosition = Vector3.zero;
			if (State == GestureState.Began || State == GestureState.Changed) State = GestureState.Ended;
		}
	}
}
