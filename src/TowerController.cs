/*
 * An automated turret that tracks enemies reported by its TowerRanger trigger and turns its pivot
 * toward the nearest valid one at a capped angular speed. It fires a projectile once the pivot is
 * aligned and the cooldown has run out. EnterRange and ExitRange maintain targetList, and Update
 * runs the aiming delegate and counts the cooldown down. Start fills in defaults, stores the
 * inspector cooldown as the reload time, and sets the damage multiplier from skill progression.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerController : MonoBehaviour {
	public enum TARGET{
		BODY,
		PIVOTPOINT
	}
	public enum STATE{
		READY,
		AIMING,
		FIRING
	}

	public GameObject turretPivot;
	public GameObject muzzle;
	public TowerRanger ranger;

	public TARGET aimAt;
	public GenericStats stats;

	public AtkEffects[] effects;
	public float damageMultiplier;
	public Attack.ATKTYPE atkType;
	public float projectileSpd;


	public GameObject projectileGO;

	STATE currState;
	List<LivingObjectController> targetList;
	LivingObjectController target;
	public float angleSpeed = 20;
	public float maxAngle = 120;
	public float cooldown = 2;
	public string ownerTag = "Player";
	public string shootSound = "default";
	public string skillId = string.Empty;

	float angleSpeedRad;
	float maxCooldown;
	GlobalConst.DelegateVoid updateDelegate;

	/// <summary>
	/// Accepts only Enemy-tagged blue hit boxes that have a parent living object, and adds each
	/// living object once even if it owns several boxes.
	/// </summary>
	public void EnterRange(GameObject targ){
		if(targ.tag != "Enemy")
			return;
		HitBoxController hbc = targ.GetComponent<HitBoxController>();
		if(hbc == null || !hbc.isBlueBox)
			return;
		if(hbc.GetParentLO() == null || targetList.Contains(hbc.GetParentLO()))
			return;
		targetList.Add(hbc.GetParentLO());
	}
	public void ExitRange(GameObject targ){
		if(targ.tag != "Enemy")
			return;
		HitBoxController hbc = targ.GetComponent<HitBoxController>();
		if(hbc == null || !hbc.isBlueBox)
			return;
		if(hbc.GetParentLO() == null)
			return;
		targetList.Remove(hbc.GetParentLO());
	}

	protected void Fire(LivingObjectController target){
		// Resets the cooldown to the stored reload time. Damage is damageMultiplier times
		// stats.atk, and the speed argument of 1 leaves the projectile's bulletSpeed to set the
		// actual rate.
		cooldown = maxCooldown;
		GameObject go = GameObject.Instantiate(projectileGO, muzzle.transform.position, turretPivot.transform.rotation) as GameObject;
		ProjectileController pc = go.GetComponent<ProjectileController>();
		pc.SetDamage(damageMultiplier * stats.atk, effects, atkType);
		pc.SetTag(tag);
		pc.SetSpeed(1, target.transform.position - muzzle.transform.position);
		SoundManager.PlayAudioAtPoint(muzzle.transform.position, shootSound);
	}
	void Awake () {
		if(ranger != null)
			ranger.SetParentTC(this);
	}

	protected void Start () {
		if(muzzle == null)
			muzzle = gameObject;
		if(turretPivot == null)
			turretPivot = gameObject;

		maxCooldown = cooldown;
		ranger.SetParentTC(this);
		targetList = new List<LivingObjectController>();
		angleSpeedRad = angleSpeed * Mathf.Deg2Rad;
		currState = STATE.READY;
		updateDelegate = UpdateAiming;
		UpdateSkillStats();
	}
	protected void UpdateSkillStats(){
		// For the three tower skill ids, the multiplier becomes the skill value; any other id
		// keeps the inspector multiplier.
		float skillVal = SkillProgression.GetSkillVal(skillId, 1);
		switch(skillId){
		case "tower_light":
			damageMultiplier = skillVal;
			break;
		case "tower_water":
			damageMultiplier = skillVal;
			break;
		case "tower_nature":
			damageMultiplier = skillVal;
			break;
		}
	}

	protected void Update () {
		if(updateDelegate != null)
			updateDelegate();
		cooldown -= Time.deltaTime;
		if(cooldown < 0)
			cooldown = 0;
	}

	protected void UpdateAiming(){
		if(currState != STATE.AIMING)
			currState = STATE.AIMING;

		//if targetList does not contain target, set to null
		if(!targetList.Contains(target)){
			target = null;
		}
		//if current target no longer available
		//aim at another target
		if(target == null || !target.IsAlive()){
			target = GetTarget();
		}

		//if no targets avail, no need to do the rest of aiming
		if(target == null)
			return;
		
		Vector3 direction = Vector3.zero;
		if(aimAt == TARGET.BODY){
			direction = target.GetCenterPos() - transform.position;
		}else{
			direction = target.transform.position - transform.position;
		}
		// The aim is flattened onto the horizontal plane, so the pivot only turns about the
		// vertical axis.
		direction.y = 0;
		direction.Normalize();
		// An angleSpeed of 20 turns the pivot by at most about 0.35 radians per second. At 60
		// frames per second, that is about 0.0058 radians per frame.
		float rotationAmt = angleSpeedRad * Time.deltaTime;
		Vector3 newDirection = Vector3.RotateTowards(turretPivot.transform.forward, direction, rotationAmt, 0);
		Debug.DrawRay(transform.position, newDirection, Color.red);
		turretPivot.transform.rotation = Quaternion.LookRotation(newDirection);
		// Fires only when the pivot is within about 2.6 degrees of the target direction (dot
		// product above 0.999) and the cooldown has reached zero.
		if(Vector3.Dot(newDirection, direction) > 0.999f && cooldown <= 0){
			Fire(target);
		}
	}
	protected LivingObjectController GetTarget(){
		LivingObjectController targ = null;
		float currShortest = 0;
		float tempShortest = 0;
		foreach(LivingObjectController loc in targetList){
			if(loc == null)
				continue;
			if(loc == targ)
				continue;
			if(!loc.IsAlive())
				continue;
			if(!loc.canTowerTarget)
				continue;
			// Picks the closest entry that is alive and tower-targetable, skipping null entries.
			tempShortest = Vector3.Distance(transform.position, loc.transform.position);
			if(targ == null || currShortest > tempShortest){
				targ = loc;
				currShortest = tempShortest;
			}
		}
		return targ;
	}
}
