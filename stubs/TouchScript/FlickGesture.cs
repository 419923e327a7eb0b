// Stand-in for TouchScript's FlickGesture: a touch lifted after moving at least MinDistance pixels
// (along Direction) within the last FlickTime seconds of real time is Recognized, with the
// movement in ScreenFlickVector and the time it took in ScreenFlickTime.
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class FlickGesture : Gesture
	{
		public enum GestureDirection { Any, Horizontal, Vertical }

		[SerializeField]
		GestureDirection direction = GestureDirection.Any;
		[SerializeField]
		float flickTime = 0.5f;
		[SerializeField]
		float minDistance = 50f;

		public GestureDirection Direction { get { return direction; } set { direction = value; } }
		public Vector2 ScreenFlickVector { get; private set; }
		public float ScreenFlickTime { get; private set; }

		readonly List<(float at, Vector2 position)> samples = new List<(float, Vector2)>();

		protected override void TouchBegan(Vector2 position)
		{
			samples.Clear();
			samples.Add((Time.realtimeSinceStartup, position));
		}

		protected override void TouchMoved(Vector2 position)
		{
			samples.Add((Time.realtimeSinceStartup, position));
			ScreenPosition = position;
		}

		protected override void TouchEnded()
		{
			if (samples.Count == 0) return;
			// Where the touch was when the flick window opened, and when that was.
			float now = Time.realtimeSinceStartup, windowStart = now - flickTime;
			Vector2 from = samples[0].position;
			float since = samples[0].at;
			foreach (var s in samples) if (s.at <= windowStart) { from = s.position; since = windowStart; }
			Vector2 move = samples[samples.Count - 1].position - from;
			if (direction == GestureDirection.Horizontal) move.y = 0f;
			if (direction == GestureDirection.Vertical) move.x = 0f;
			if (move.magnitude < minDistance) return;
			ScreenFlickVector = move;
			ScreenFlickTime = Mathf.Max(now - since, Time.unscaledDeltaTime);
			State = GestureState.Recognized;
		}
	}
}
