/*
 * Destroys this HUD text object after ht has been invisible for deadtime seconds; the timer
 * restarts while it is visible. Following is switched off once its target is gone.
 */
using UnityEngine;

public class HUDTextKillerController : MonoBehaviour {
	public HUDText ht;
	public UIFollowTarget uft;
	private float timer;
	public Transform follow;
    public float deadtime = 1f;

	// Use this for initialization
	void Start () {
		if(ht == null)
			ht = GetComponent<HUDText>();
		
		timer = deadtime;
	}
	
	// Update is called once per frame
	void Update () {
		if(uft != null && follow == null) {
			uft.enabled = false;
		}
		
		if(ht != null && ht.isVisible) {
			timer = deadtime;
		} else {
			timer -= Time.deltaTime;
			if(timer < 0f) {
				// The object is detached from its parent before it is destroyed.
				transform.parent = null;
				Destroy(gameObject);
			}
		}
	}
}
