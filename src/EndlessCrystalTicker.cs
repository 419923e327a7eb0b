using UnityEngine;

/// <summary>
/// Endless crystal ticker destroys crystals.
/// </summary>
public class EndlessCrystalTicker : MonoBehaviour {

	public int damage = 1;
	public float interval = 1;
	protected LivingObjectController loc;
	protected float timer;

	void Awake () {
		loc = GetComponent<LivingObjectController>();
	}

	// Use this for initialization
	void Start () {
		// The first hit lands one interval after Start, not immediately.
		timer = interval;
	}
	
	// Update is called once per frame
	void Update () {
		UpdateDamage();
	}

	protected void UpdateDamage() {

		// A missing controller or a dead crystal stops the timer entirely.
		if (loc == null || !loc.IsAlive()) {
			//its dead or whatever
			return;
		}

		timer -= Time.deltaTime;
		if (timer > 0) {
			return;
		}
		// Adding the interval instead of resetting it keeps hits evenly spaced despite frame
		// overshoot.
		timer += interval;
		
		loc.Damage(damage, Vector3.up, null);
	}

}
