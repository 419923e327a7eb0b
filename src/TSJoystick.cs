/*
 * Turns TouchScript pan gestures into a movement vector that the static GetInput exposes. A pan's
 * world deltas accumulate from the moment it begins and reset when it ends, so the input reflects
 * the total drag while the pan is active.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class TSJoystick : MonoBehaviour {
	public static TSJoystick tsJoystick;

	protected Vector2 currInput;
	protected Vector3 origin;
	protected Vector3 currDeltas;

	public static Vector2 GetInput(){
		if(tsJoystick == null)
			return Vector2.zero;
		// Returns only the x and y of the accumulated world delta, or zero when no instance
		// exists.
		return new Vector2(tsJoystick.currDeltas.x,tsJoystick.currDeltas.y);
	}

	protected void OnPan(object sender, GestureStateChangeEventArgs e)
	{
		switch (e.State)
		{
		case Gesture.GestureState.Began:
			PanGesture gesture = sender as PanGesture;
			origin = gesture.ScreenPosition;
			currInput = Vector2.zero;
			currDeltas = Vector3.zero;
			break;
		case Gesture.GestureState.Changed:
			gesture = sender as PanGesture;
			currDeltas += gesture.WorldDeltaPosition;
			break;
		case Gesture.GestureState.Ended:
			currDeltas = Vector3.zero;
			break;
		}
	}

	protected void OnDestroy(){
		if(tsJoystick == this){
			tsJoystick = null;
		}
	}

	protected void Awake () {
		tsJoystick = this;
	}

	void Start () {
		GetComponent<PanGesture>().StateChanged += OnPan;
	}
	
	void Update () {
	}
}
