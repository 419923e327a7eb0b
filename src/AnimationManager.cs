/*
 * Runs a character's legacy Animation component through a small state machine (idle, run, attack,
 * hit, dash, die) and keeps its combat flags in step with it. Outside code starts transitions by
 * calling Attack, DoDash, Hit, Death, Revive, ResetToMovement or SetState. Update then polls clip
 * playback times each frame. A clip whose time was positive last frame and reads zero now counts
 * as finished; that ends stuns and attacks and turns off the weapon colliders and trail. Attack
 * combos either step through numbered "attackN" clips or follow the HitChain table, and most entry
 * points first snap the transform and animateObject back to their default height and rotation.
 */
using UnityEngine;
using System;

public class AnimationManager : MonoBehaviour {
	
	/// <summary>
	/// When set, Hit only refreshes invisibility and does not stun or interrupt the character.
	/// </summary>
	public bool         hitProtected;
	/// <summary>
	/// Seconds onInvisible stays set after Hit, Death, Revive or InitializeAttack. Update counts
	/// invisibleTimer up to this value, but not while dead.
	/// </summary>
	public float        invisibleDuration;

	/// <summary>
	/// Cooldown before Attack can start a fresh attack. It is re-armed when an attack clip ends
	/// outside a dash, and Update counts it down only while neither attacking nor stunned.
	/// </summary>
	public float        attackDelay;
	/// <summary>
	/// Fraction of the clip length before an attack deals damage. For example, 0.3 on a 1 s clip
	/// makes OnAttackDamage true after 0.3 s.
	/// </summary>
	public float        attackPrepareDuration;

	public float        dashDelay;

	/// <summary>
	/// Its collider is switched on for attacks and off when they end. It is dereferenced without a
	/// null check, so it must be assigned; weapon1 is optional.
	/// </summary>
	public Weapon       weapon;
	public Weapon       weapon1;
	public TrailRenderer weaponTrail;

	/// <summary>
	/// Child whose height and rotation are restored to the values captured in Start before most
	/// state changes.
	/// </summary>
	public Transform    animateObject;

	/// <summary>
	/// Set by DoDash and cleared by Update once onAttack drops. While it is set, Attack cancels the
	/// dash into a new attack.
	/// </summary>
	public bool         isDashing;

	private CharacterState  currentState;
	private CharacterState  previousState;

	/// <summary>
	/// Name of an externally started skill clip. While it is empty, the normal attack clip
	/// currAtkAnim decides when an attack ends.
	/// </summary>
	private string          skillInUse;

	private bool            onAttack;
	private bool            onStun;
	private bool            onInvisible;
	private bool            onDeath;

	/// <summary>
	/// Each of these holds a clip's time from the previous frame; a positive value here plus a zero
	/// time now is how a finished clip is detected.
	/// </summary>
	private float           lastAttackTimer;
	private float           attackDelayTimer;
	private float           dashDelayTimer;
	private float           lastStunTimer;
	private float           lastDeathTimer;
	private float           invisibleTimer;

	private float           defaultTrailTime;
	private float           defaultObjectHeight;
	private Quaternion      defaultObjectRotation;

	public GameObject hitParticle;

	/// <summary>
	/// A node in a combo graph. nextLight and nextHeavy are indices into hitChainList, and 0 means
	/// no follow-up, so entry 0 can never be a follow-up target.
	/// </summary>
	[Serializable]
	 public class HitChain
	{
		public string animation;
		public int nextLight;
		public int nextHeavy;
	}

	/// <summary>
	/// Attack uses entry 0 as the light opener and entry 1 as the heavy opener.
	/// </summary>
	public HitChain[] hitChainList;
	/// <summary>
	/// At -1 the HitChain graph is followed. Any other value cycles through the list in order,
	/// wrapping to 0 past the end, and also stops the character's y position from being snapped to
	/// 0.
	/// </summary>
	public int currHitChainIdx = -1;

	private string currAtkAnim;
	private HitChain currHitChain;
	
	/// <summary>
	/// Suffix of the numbered clip name, e.g. 2 gives "attack2". It is 1 at rest and -1 after
	/// InitializeAttack.
	/// </summary>
	private int             attackCount;
	
	/// <summary>
	/// Captures the default height, rotation and trail time that later resets restore, so it must
	/// run before any of the other entry points.
	/// </summary>
	protected void Start() {
		currentState = CharacterState.Idle;
		previousState = CharacterState.Idle;
		
		onAttack = false;
		onStun = false;
		onDeath = false;
		
		skillInUse = string.Empty;
		
		lastAttackTimer = 0.0f;
		attackDelayTimer = attackDelay;
		dashDelayTimer = 0;
		lastStunTimer = 0.0f;
		lastDeathTimer = 0.0f;
		invisibleTimer = invisibleDuration;
		
		attackCount = 1;

		defaultObjectHeight = animateObject.position.y;
		defaultObjectRotation = animateObject.rotation;
		if (weaponTrail) { defaultTrailTime = weaponTrail.time; }
	}
	
	protected void Update() {
		// Invisibility stops counting down while dead.
		if (onInvisible && !onDeath) {
			if (invisibleTimer >= invisibleDuration) {
				onInvisible = false;
			} else {
				invisibleTimer += Time.deltaTime;
			}
		}
		
		if (onStun) {
			// The hit clip falling back to time 0 after having been positive means the stun is
			// over.
			if (lastStunTimer > 0.0f && GetComponent<Animation>()["hit"].time == 0.0f) {
				ResetToMovement();
			}
			
			lastStunTimer = GetComponent<Animation>()["hit"].time;
		} else if (onAttack) {
			if (skillInUse == string.Empty) {
				string atkName = currAtkAnim;
				if (lastAttackTimer > 0.0f && GetComponent<Animation>()[atkName].time == 0.0f) {
					ResetToMovement();
					attackCount = 1;
					
					weapon.GetComponent<Collider>().enabled = false;
					if (weapon1) { weapon1.GetComponent<Collider>().enabled = false; }
					
					if (weaponTrail) {
						weaponTrail.time = defaultTrailTime;
						weaponTrail.enabled = false;
					}
					
					// During a dash the cooldown is not re-armed, so an attack may follow a dodge
					// immediately.
					if (!isDashing) {
						attackDelayTimer = attackDelay;
					}
				} else if (weaponTrail) {
					// The trail shortens as the clip plays. With defaultTrailTime 0.5 and a clip
					// 40% done, time becomes 0.5 × 0.6 = 0.3.
					weaponTrail.time = defaultTrailTime * (1 - GetComponent<Animation>()[atkName].time / GetComponent<Animation>()[atkName].length);
				}
				lastAttackTimer = GetComponent<Animation>()[atkName].time;
			} else {
				if (lastAttackTimer > 0.0f && GetComponent<Animation>()[skillInUse].time == 0.0f) {
					ResetToMovement();
					attackCount = 1;
					
					weapon.GetComponent<Collider>().enabled = false;
					if (weapon1) { weapon1.GetComponent<Collider>().enabled = false; }
					
					if (weaponTrail) {
						weaponTrail.time = defaultTrailTime;
						weaponTrail.enabled = false;
					}
					
					if (!isDashing) {
						attackDelayTimer = attackDelay;
					}
					// Finishing a skill clears skillInUse, so the next attack goes back to the
					// normal clip path.
					lastAttackTimer = GetComponent<Animation>()[skillInUse].time;
					skillInUse = string.Empty;
				} else if (weaponTrail) {
					weaponTrail.time = defaultTrailTime * (1 - GetComponent<Animation>()[skillInUse].time / GetComponent<Animation>()[skillInUse].length);
				}
				
				// Reads the time only when a clip with that name exists, which matters right after
				// skillInUse was cleared.
				if (GetComponent<Animation>()[skillInUse]) {
					lastAttackTimer = GetComponent<Animation>()[skillInUse].time;
				}
			}
		} else {
			// The attack cooldown ticks only in this branch, when neither stunned nor attacking.
			if (attackDelayTimer > 0) {
				attackDelayTimer -= Time.deltaTime;
			}
		}
		
		if (dashDelayTimer > 0) {
			dashDelayTimer -= Time.deltaTime;
		}

        // Drops the dash flag once the dodge or attack is no longer active.
        isDashing = isDashing && onAttack;
	}
	
	/// <summary>
	/// Does nothing if the state is unchanged. Otherwise it cross-fades the matching clip and sets
	/// the attack and stun flags to match.
	/// </summary>
	public void SetState(CharacterState desiredState) {
		if (currentState != desiredState) {
			previousState = currentState;
			currentState = desiredState;

            if (currentState == CharacterState.Idle)
            {
				GetComponent<Animation>().CrossFade("idle");
				onAttack = false;
				onStun = false;
			} else if (currentState == CharacterState.Run) {
				GetComponent<Animation>().CrossFade("run");
				onAttack = false;
				onStun = false;
			} else if (currentState == CharacterState.Attack) {
				currAtkAnim = "attack" + attackCount;
                if (hitChainList != null && hitChainList.Length > 0)
                {
                    // In graph mode the combo restarts at entry 0 on the first attack or when the
                    // chain has no light follow-up; otherwise it follows nextLight.
                    if (currHitChainIdx != -1)
                    {
                        if (hitChainList.Length <= currHitChainIdx) { currHitChainIdx = 0; }
                        currAtkAnim = hitChainList[currHitChainIdx++].animation;
                    }
                    else if (currHitChain == null || currHitChain.nextLight == 0)
                    {
                        currHitChain = hitChainList[0];
                    }
                    else
                    {
                        currHitChain = hitChainList[currHitChain.nextLight];
                    }
                    if (currHitChainIdx == -1) { currAtkAnim = currHitChain.animation; }
                }
                GetComponent<Animation>().CrossFade(currAtkAnim);
				onAttack = true;
				onStun = false;
			} else if (currentState == CharacterState.Hit) {
				GetComponent<Animation>().CrossFade("hit");
				onAttack = false;
				onStun = true;
			} else if (currentState == CharacterState.Dash) {
				currAtkAnim = "dodgeF";
				GetComponent<Animation>().CrossFade(currAtkAnim);
				onAttack = true;
				onStun = false;
			}
		}
	}
	
	/// <summary>
	/// Overwrites the current or previous state directly, with no animation or flag change.
	/// </summary>
	public void SetState(bool getPrevious, CharacterState desiredState) {
		if (!getPrevious) {
			currentState = desiredState;
		} else {
			previousState = desiredState;
		}
	}
	
	public CharacterState GetState(bool getPrevious = false) {
		if (!getPrevious) {
			return currentState;
		} else {
			return previousState;
		}
	}
	
	/// <summary>
	/// Refused during the dash cooldown or a stun. It sets onAttack so that Update's attack-end
	/// check on the "dodgeF" clip ends the dash, and zeroes lastAttackTimer so the first frame is
	/// not read as finished.
	/// </summary>
	public void DoDash() {
		if (dashDelayTimer > 0 || onStun) { return; }

		ResetToMovement();
		
		dashDelayTimer = dashDelay;
		isDashing = true;
		onAttack = true;
		currAtkAnim = "dodgeF";
		GetComponent<Animation>().CrossFade(currAtkAnim);
		lastAttackTimer = 0;

		previousState = currentState;
		currentState = CharacterState.Dash;
	}

	/// <summary>
	/// Works in two modes. From idle or a dash, it starts a new attack once the cooldown has
	/// expired; mid-attack, it queues the next combo clip.
	/// </summary>
	public void Attack(bool isLight = true) {
		if (!onAttack || isDashing) {
			isDashing = false;
			if (attackDelayTimer <= 0.0f) {
                if (currHitChainIdx == -1)
                {
                    transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                }
                // Keeps only the y and w quaternion components so the body stands upright on its
                // heading. animateObject is then reset and turned by the same yaw.
                transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
				animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
				animateObject.rotation = defaultObjectRotation;
				animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y);
				
				previousState = currentState;
				currentState = CharacterState.Attack;
				currAtkAnim = "attack" + attackCount;
                if (currHitChainIdx != -1)
                {
                    if (hitChainList.Length <= currHitChainIdx) { currHitChainIdx = 0; }
                    currAtkAnim = hitChainList[currHitChainIdx++].animation;
                } 
                else if (hitChainList != null && hitChainList.Length > 0)
                {
                    // The heavy opener reads entry 1, so heavy attacks need at least two list
                    // entries.
                    if (isLight)
                    {
                        currHitChain = hitChainList[0];
                    }
                    else
                    {
                        currHitChain = hitChainList[1];
                    }
                    currAtkAnim = currHitChain.animation;
                }
				GetComponent<Animation>().CrossFade(currAtkAnim);
				onAttack = true;
				lastAttackTimer = 0.0f;
				
				weapon.GetComponent<Collider>().enabled = true;
				if (weapon1) { weapon1.GetComponent<Collider>().enabled = true; }
				if (weaponTrail) { weaponTrail.enabled = true; }
			}
		} else if (!isDashing && GetComponent<Animation>()[currAtkAnim].time > GetComponent<Animation>()[currAtkAnim].length * 0.6f) {
			// Chaining is accepted only after 60% of the current clip, e.g. after 0.6 s of a 1 s
			// clip.
			string nextAnim = "attack" + (1 + attackCount);
			// In graph mode, a follow-up index of 0 ends the chain, and the press is ignored.
			if (currHitChain != null) {
                if (isLight)
                {
                    if (currHitChain.nextLight != 0)
                    {
                        currHitChain = hitChainList[currHitChain.nextLight];
                        nextAnim = currHitChain.animation;
                    }
                    else
                    {
						return;
					}
				} else {
					if (currHitChain.nextHeavy != 0) {
						currHitChain = hitChainList[currHitChain.nextHeavy];
                        nextAnim = currHitChain.animation;
					} else {
						return;
					}
				}
			}
			
			// Advances only if the next clip exists. In numbered mode, a missing "attack3" stops
			// the combo at "attack2".
			if (GetComponent<Animation>()[nextAnim]) {
				attackCount++;

				GetComponent<Animation>().CrossFade(nextAnim);
				lastAttackTimer = 0.0f;
				currAtkAnim = nextAnim;
			}
		}
	}

	/// <summary>
	/// Arms weapons and the attack flag without playing a clip or changing state. It uses
	/// attackCount -1 and grants a fresh invisibility window.
	/// </summary>
	public void InitializeAttack() {
        if (currHitChainIdx == -1)
        {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
        transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
		animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
		animateObject.rotation = defaultObjectRotation;
		animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y);

		attackCount = -1;
		onAttack = true;
		lastAttackTimer = 0.0f;
		
		weapon.GetComponent<Collider>().enabled = true;
		if (weapon1) { weapon1.GetComponent<Collider>().enabled = true; }
		if (weaponTrail) { weaponTrail.enabled = true; }

		onInvisible = true;
		invisibleTimer = 0;
	}

	/// <summary>
	/// Plays "hit" from the start, faces the hit position and cancels any attack. Zeroing
	/// attackDelayTimer lets the character attack right after recovering.
	/// </summary>
	public void Hit(Vector3 position) {
		if (!hitProtected) {
            if (currHitChainIdx == -1)
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            }
            transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
			animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
			animateObject.rotation = defaultObjectRotation;
			animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y);

			previousState = currentState;
			currentState = CharacterState.Hit;
			GetComponent<Animation>().Play("hit");
			onStun = true;
			onInvisible = true;
			
			lastStunTimer = 0.0f;
			attackDelayTimer = 0.0f;
			invisibleTimer = 0;
			attackCount = 1;
			
			transform.LookAt(position);
			if (onAttack) {
				weapon.GetComponent<Collider>().enabled = false;
				if (weapon1) { weapon1.GetComponent<Collider>().enabled = false; }
				
				if (weaponTrail) {
					weaponTrail.time = defaultTrailTime;
					weaponTrail.enabled = false;
				}
				
				onAttack = false;
			}
		} else {
			onInvisible = true;
			invisibleTimer = 0;
		}
	}

	/// <summary>
	/// Meant to be called every frame while dying. The first call sets up the death, and later
	/// calls return true once the "die" clip time falls back to 0 after being positive.
	/// </summary>
	public bool Death() {
		if (!onDeath) {
            if (currHitChainIdx == -1)
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            }
            transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
			animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
			animateObject.rotation = defaultObjectRotation;
			animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y);
			
			previousState = currentState;
			currentState = CharacterState.Die;
			GetComponent<Animation>().Play("die");
			onDeath = true;
			onStun = true;
			onInvisible = true;
			
			lastDeathTimer = 0.0f;
			// The hit clip that Play("die") stops must not read as a finished stun in Update.
			lastStunTimer = 0.0f;
			attackDelayTimer = 0.0f;
			invisibleTimer = 0;
			attackCount = 1;
		}
		
		if (lastDeathTimer > 0.0f && GetComponent<Animation>()["die"].time == 0.0f) {
			return true;
		} else {
			lastDeathTimer = GetComponent<Animation>()["die"].time;
			return false;
		}
	}
	
	/// <summary>
	/// Clears death and stun through ResetToMovement and grants invisibility. It also re-reads the
	/// trail's current time as the new default.
	/// </summary>
	public void Revive() {
		ResetToMovement();
		
		onDeath = false;
		onInvisible = true;
		
		lastAttackTimer = 0.0f;
		attackDelayTimer = 0.0f;
		lastStunTimer = 0.0f;
		lastDeathTimer = 0.0f;
		invisibleTimer = 0;
		attackCount = 1;
		currHitChain = null;

		if (weaponTrail) { defaultTrailTime = weaponTrail.time; }
	}
	
	/// <summary>
	/// Switches to Run when moving is true, or to Idle otherwise. Only on an actual state change
	/// does it reset the pose, cross-fade and disarm weapons.
	/// </summary>
	public void ResetToMovement(bool moving = false) {
		if (moving) {

			if (currentState != CharacterState.Run) {
				previousState = currentState;
				currentState = CharacterState.Run;

                if (currHitChainIdx == -1)
                {
                    transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                }
                transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
				animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
				animateObject.rotation = defaultObjectRotation;
				animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y);
				
				GetComponent<Animation>().CrossFade("run");
				
				if (onAttack) {
					weapon.GetComponent<Collider>().enabled = false;
					if (weapon1) { weapon1.GetComponent<Collider>().enabled = false; }
					
					if (weaponTrail) {
						weaponTrail.time = defaultTrailTime;
						weaponTrail.enabled = false;
					}
					
					onAttack = false;
				}
			}
		} else {
			if (currentState != CharacterState.Idle) {
				previousState = currentState;
				currentState = CharacterState.Idle;

				if (currHitChainIdx == -1)
				{
					transform.position = new Vector3(transform.position.x, 0, transform.position.z);
				}
				transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
				animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
				animateObject.rotation = defaultObjectRotation;
				animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y);
				
				GetComponent<Animation>().CrossFade("idle");
				
				if (onAttack) {
					weapon.GetComponent<Collider>().enabled = false;
					if (weapon1) { weapon1.GetComponent<Collider>().enabled = false; }
					
					if (weaponTrail) {
						weaponTrail.time = defaultTrailTime;
						weaponTrail.enabled = false;
					}
					
					onAttack = false;
				}
			}
		}
		
		// Both flags and the skill are cleared even when the state did not change, so this also
		// aborts an attack, skill or stun while already idle or running.
		onAttack = false;
		onStun = false;
		skillInUse = string.Empty;
	}

	/// <summary>
	/// Read-only accessors for the timers and flags above.
	/// </summary>
	public float GetAttackDelayTimer() {
		return attackDelayTimer;
	}

	public bool OnAttack() {
		return onAttack;
	}

	public bool OnStun() {
		return onStun;
	}

	public bool OnInvisible() {
		return onInvisible;
	}

	public bool OnDeath() {
		return onDeath;
	}

	//Determine the attack animation is in damage effective time or not
	public bool OnAttackDamage() {
		// The skill branch does not check onAttack, so a skill clip can report damage on its own.
		if (skillInUse == string.Empty) {
			if (onAttack && GetComponent<Animation>()[currAtkAnim].time > GetComponent<Animation>()[currAtkAnim].length * attackPrepareDuration) {
				return true;
			} else {
				return false;
			}
		} else {
			if (GetComponent<Animation>()[skillInUse] && GetComponent<Animation>()[skillInUse].time > GetComponent<Animation>()[skillInUse].length * attackPrepareDuration) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Only records the name. Update tracks the skill only while onAttack is set, and this method
	/// does not set that flag.
	/// </summary>
	public void SetSkillInUse(string clipName) {
		skillInUse = clipName;
	}
}
