using UnityEngine;


public class BillboardLaub : MonoBehaviour {
	
	private Transform mainCamTransform;
	private Transform cachedTransform;
	
	// Use this for initialization
	void Start () {
		mainCamTransform = Camera.main.transform;
		cachedTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Only the vertical offset survives, so the target is level with the object and it turns
		// about Y only.
		Vector3 facingTarget = mainCamTransform.position-cachedTransform.position;
		facingTarget.x=0;
		facingTarget.z=0;
		cachedTransform.LookAt(mainCamTransform.position-facingTarget);
	}
}
