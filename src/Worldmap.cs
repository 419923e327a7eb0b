using UnityEngine;

public class Worldmap : MonoBehaviour {



	// Update is called once per frame
	void Update () {
		// Turns 3 degrees per second about its own up axis, whatever the frame rate.
		transform.Rotate(Vector3.up*3*Time.deltaTime);
	}
}
