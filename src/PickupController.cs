/*
 * Drives a pickup item that drifts toward a point set by SetFloatTo until the player is close
 * enough, at which point DoTryPickup applies its effect according to type. After a successful
 * pickup, the collider is disabled. For the rest of the timer, the item is pulled toward the
 * player while it shrinks, then it is destroyed.
 */
using UnityEngine;

public class PickupController : MonoBehaviour {
	public enum TYPE{
		HP,
		MP,
		SOUL,
		SPAWNER,
		CRYSTALHP
	}

	public string pickupSound = string.Empty;
	public Color  pickupColor = Color.blue;
	public float timer = 2f;
	public float pickupDistance = 0.2f;

	public TYPE type;
	public int value;

	public GameObject spawnOnPickup;

	float startTime;
	Vector3 startPos;
	bool  pickedUp;

	Vector3 floatTo = Vector3.zero;
	int triggerCounter;

	public void SetFloatTo(Vector3 pos){
		floatTo = pos;
	}
	public void OnTriggerEnter(Collider other){
	}
	public void OnTriggerExit(Collider other){
		if(other.tag != "Player")
			return;
		HitBoxController hbc = other.GetComponent<HitBoxController>();
		if(hbc == null || !hbc.isBlueBox)
			return;
		triggerCounter--;
		if(triggerCounter <= 0){
			triggerCounter = 0;
		}
	}

	/// <summary>
	/// HP and MP pickups succeed only if AddHealth or AddMp reports room for them. SOUL, SPAWNER
	/// and CRYSTALHP pickups always succeed.
	/// </summary>
	protected void DoTryPickup(){
		if(pickedUp)
			return;
		bool pickup = false;
		switch(type){
		case TYPE.MP:
			if(PlayerController.playerController.AddMp(value)){
				pickup = true;
			}
			break;
		case TYPE.HP:
			if(PlayerController.playerController.AddHealth(value)){
				pickup = true;
			}
			break;
		case TYPE.SOUL:
			PlayerController.playerController.AddSoul(value);
			pickup = true;
			break;
		case TYPE.SPAWNER:
			pickup = true;
			GameObject.Instantiate(spawnOnPickup, transform.position, Quaternion.Euler(0, Random.Range(0f, 360f), 0));
			break;
		case TYPE.CRYSTALHP:
			pickup = true;
			CrystalController.RecoverHP(value);
			break;
		}
		if(pickup){
			pickedUp = true;
			startPos = transform.position;
			// startTime keeps the full timer length, so UpdateMovement can compute the fraction of
			// the timer still remaining.
			startTime = timer;

			if(GetComponent<Collider>() != null){
				GetComponent<Collider>().enabled = false;
			}
		}

		if(pickedUp){
			// SPAWNER pickups show no HUD text and play no sound.
			switch(type){
			case PickupController.TYPE.HP:
			case PickupController.TYPE.MP:
			case PickupController.TYPE.SOUL:
			case PickupController.TYPE.CRYSTALHP:
				InGameUIController.ShowPlayerHUDText(value.ToString(), pickupColor, 0);
				if(pickupSound != string.Empty){
					SoundManager.PlayAudioAtPoint(transform.position, pickupSound);
				}
				break;
			}
		}
	}


	void Start () {
	}
	
	void Update () {
		if(pickedUp){
			UpdateMovement ();
		}else{
			if(triggerCounter > 0)
				DoTryPickup ();
			// Lerp by deltaTime closes a fraction of the remaining gap each frame, so the movement
			// eases in. Snapping once within 0.03 units ends the approach instead of letting it
			// creep on forever.
			if(floatTo != transform.position){
				transform.position = Vector3.Lerp(transform.position, floatTo, Time.deltaTime);
				if(Vector3.Distance(transform.position, floatTo) < 0.03f){
					transform.position = floatTo;
				}
			}
		}
	}
	void FixedUpdate(){
		// The reach is pickupDistance plus the player's blue box range. For example, 0.2 plus a
		// range of 1 triggers within 1.2 units.
		if(!pickedUp && Vector3.Distance(transform.position, PlayerController.GetPosition()) < pickupDistance + PlayerController.GetBlueBoxRange())
		   	DoTryPickup();
	}

	protected void UpdateMovement(){
		// tVal falls from 1 to 0, moving the item from startPos to the player's current position
		// and scaling it from 1 down to 0.2. For example, tVal 0.5 gives the midpoint and a scale
		// of 0.6.
		float tVal = timer / startTime;
		Vector3 newPos = startPos + (PlayerController.playerController.transform.position - startPos) * (1-tVal);
		transform.position = newPos;
		transform.localScale = Vector3.one * ((tVal) * 0.8f + 0.2f);

		timer -= Time.deltaTime;
		if(timer <= 0){
			PlayerController.playerController.UpdateVal(value, type);
			GameObject.Destroy(gameObject);
		}
	}
}
