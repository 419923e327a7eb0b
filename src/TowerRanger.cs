/*
 * Forwards its trigger enter and exit events to the TowerController set by SetParentTC, which
 * filters the colliders.
 */
using UnityEngine;

public class TowerRanger : MonoBehaviour {
	TowerController parentTC;

	public void SetParentTC(TowerController val){
		parentTC = val;
	}

	public void OnTriggerEnter(Collider other){
		parentTC.EnterRange(other.gameObject);
	}
	public void OnTriggerExit(Collider other){
		parentTC.ExitRange(other.gameObject);
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
