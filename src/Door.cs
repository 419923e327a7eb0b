using UnityEngine;

/// <summary>
/// A door that DoorManager opens: the first OpenDoor plays its open clip, if it has an Animation,
/// and turns its collider off so the way is clear; later calls do nothing.
/// </summary>
public class Door : MonoBehaviour {
	public string openClip = "open";

	private bool opened;

	public void OpenDoor() {
		if (opened) {
			return;
		}
		opened = true;
		Animation anim = GetComponent<Animation>();
		if (anim != null) {
			anim.Play(openClip);
		}
		Collider col = GetComponent<Collider>();
		if (col != null) {
			col.enabled = false;
		}
	}
}
