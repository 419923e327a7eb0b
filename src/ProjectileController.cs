/*
 * Moves a projectile in a straight line, with damage delivered when child HitBoxControllers call
 * OnHit. A direct projectile damages one target and dies, while a splash projectile damages each
 * target once. Die spawns an optional splash explosion that carries this tag and damage. The
 * projectile also dies on contact with the environment or when its lifespan runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileController : MonoBehaviour {
	protected bool fromPlayer;

	public bool noDamage;
	public bool splashDamage;
	public GameObject splashExplosion;

	public float lifespan = 5;

	public string hitSound = "default";

	public float bulletSpeed = 1;

	float damage;
	Attack.ATKTYPE atkType;
	AtkEffects[] effects;
	HitBoxController[] boxes;
	bool dead;
	List<LivingObjectController> hitted;
	Vector3 direction;
	Vector3 velocity;
	float speed;

	GlobalConst.DelegateVoid updateDelegate;

	public void SetFromPlayer(bool val){
		fromPlayer = val;
	}
	public void SetSpeed(float val, Vector3 direction){
		// The direction is normalized, so only speed and bulletSpeed set the rate.
		this.direction = Vector3.Normalize(direction);
		speed = val;
	}
	public void SetDamage(float dmg, AtkEffects[] efts, Attack.ATKTYPE type){
		damage = dmg;
		effects = efts;
		atkType = type;
	}

	public void Die(){
		if(dead)
			return;
		dead = true;

		if(splashExplosion != null){
			GameObject go = GameObject.Instantiate(splashExplosion, transform.position, Quaternion.Euler(Vector3.zero)) as GameObject;
			ProjectileController pc = go.GetComponent<ProjectileController>();
			if(pc != null){
				pc.SetTag(tag);
				pc.SetDamage(damage, effects, atkType);
			}
		}

		transform.parent = null;
		GameObject.Destroy(gameObject);
	}

	public void OnHit(LivingObjectController target, Vector3 impactPos){
		if(dead)
			return;

		if(splashDamage){
			if(hitted == null)
				hitted = new List<LivingObjectController>();
			// hitted limits damage to once per target for the projectile's lifetime. With noDamage
			// set, the target is neither recorded nor damaged.
			if(hitted.Contains(target))
				return;
			if(!noDamage){
				hitted.Add(target);
				target.Damage((int)damage, (transform.position - target.transform.position).normalized, effects, atkType, fromPlayer);
				SoundManager.PlayAudioAtPoint(impactPos, hitSound);
			}
		}

		if(!splashDamage){
			target.Damage((int)damage, (transform.position - target.transform.position).normalized, effects, atkType, fromPlayer);
			ParticleManager.SpawnHitParticle(impactPos);
			foreach(HitBoxController hbc in boxes){
				hbc.SetActive(false);
			}
			SoundManager.PlayAudioAtPoint(impactPos, hitSound);
			Die();
		}
	}

	//environment bump
	public void OnTriggerEnter(Collider other){
		if(dead)
			return;
		if(other.gameObject.layer == GlobalConst.environmentLayer){
			Die();
		}
	}

	public void SetTag(string tag){
		this.tag = tag;
		if(boxes == null)
			return;
		foreach(HitBoxController hbc in boxes){
			hbc.tag = tag;
		}
	}

	protected void FixedUpdate(){
		// Each step moves deltaTime times speed times bulletSpeed. For example, speed 1 and
		// bulletSpeed 10 at a 0.02 step moves 0.2 units.
		transform.position = transform.position + Time.deltaTime * speed * bulletSpeed * direction;
	}

	void Start () {
		// If SetTag runs before Start, it only sets this object's tag; Start then copies that tag
		// to each child box and sets this projectile as its parent.
		boxes = GetComponentsInChildren<HitBoxController>();
		foreach(HitBoxController hbc in boxes){
			hbc.SetActive(true);
			hbc.SetParent(this);
			hbc.tag = tag;
		}
	}
	
	void Update () {
		lifespan -= Time.deltaTime;
		if(lifespan <= 0){
			if(!dead)
				Die();
		}
		if(updateDelegate != null)
			updateDelegate();
	}


}
