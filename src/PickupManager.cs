/*
 * Spawns pickup objects at a position and gives each PickupController a random nearby float
 * target. The typed overload needs the instance registered in Awake and uses one of its three
 * prefabs. The prefab overload works without that instance.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour {
	public static PickupManager pickupManager;
	public GameObject hpPickup;
	public GameObject mpPickup;
	public GameObject soulPickup;

	public float floatDistance = 1;

	/// <summary>
	/// Only HP, MP and SOUL map to a prefab; any other type returns without spawning. The value is
	/// copied onto the new PickupController.
	/// </summary>
	public static void GeneratePickup(int value, PickupController.TYPE type, Vector3 position){
		if(pickupManager == null)
			return;
		GameObject go = null;
		switch(type){
		case PickupController.TYPE.HP:
			go = GameObject.Instantiate(pickupManager.hpPickup);
			break;
		case PickupController.TYPE.MP:
			go = GameObject.Instantiate(pickupManager.mpPickup);
			break;
		case PickupController.TYPE.SOUL:
			go = GameObject.Instantiate(pickupManager.soulPickup);
			break;
		}
		if(go == null)
			return;

		go.transform.parent = pickupManager.transform;
		go.transform.position = position;
		// The target is the position plus a horizontal vector with each axis in [-1,1], scaled by
		// 0.5 to 1 times floatDistance. With floatDistance 1, the target is at most about 1.41
		// units away.
		go.GetComponent<PickupController>().SetFloatTo(position + Random.Range(0.5f, 1f) * pickupManager.floatDistance * new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)));
		go.GetComponent<PickupController>().value = value;
	}

	public static void GeneratePickup(GameObject prefab, Vector3 position, float floatDistance = 1){
		if(prefab == null)
			return;
		GameObject go = (GameObject)GameObject.Instantiate(prefab, position, prefab.transform.rotation);
		go.transform.position = position;
		go.GetComponent<PickupController>().SetFloatTo(position + Random.Range(0.5f, 1f) * floatDistance * new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)));
	}

	void OnDestroy(){
		pickupManager = null;
	}
	void Awake () {
		pickupManager = this;
	}
	void Start () {
	}
	
	void Update () {
	}
}
