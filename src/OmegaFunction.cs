using UnityEngine;

/// <summary>
/// Holds the map object that EndScreenController turns off when the end screen shows.
/// </summary>
public class OmegaFunction : MonoBehaviour {
	public GameObject MapOffObject;

	public void MapOff() {
		MapOffObject.SetActive(false);
	}
}
