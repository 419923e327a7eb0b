/*
 * Drives a living object's animation and action state, through an Animator when one is present or
 * else through the legacy Animation component, which FixedUpdate ticks via updateDelegate. Input
 * enters through OnInput, which either sets Animator triggers or starts an action from actionDict.
 * DoAction resets hit boxes, flags and timers, and hands the action to the LivingObjectController
 * on the same object, which owns the red and blue boxes and the stun state read here. flagActMove
 * and flagActAtk gate movement and attacks: starting an action clears them, and they are restored
 * when the animation time runs out or a null action starts. Awake must run before anything else,
 * because it fills actionDict, animator and loController.
 */
using UnityEngine;
using System.Collections.Generic;

public class LOAnimationController : MonoBehaviour {
	/// <summary>
	/// Filled from GetComponent in Awake; a null value selects the legacy Animation path in every
	/// method below.
	/// </summary>
	public Animator animator;
	protected LivingObjectController loController;

	public bool GetHasEnded() {
		return hasEnded;
	}
	/// <summary>
	/// Names the child transform that the next AnimSpawnPrefab* call spawns at; DoAction clears it,
	/// so it has to be set again after each new action.
	/// </summary>
	public void AnimSetPrefabPos(string name) {
		animPrefabPos = name;
	}
	public void AnimSpawnPrefab(GameObject prefab) {
		SpawnPrefabAtGO(prefab, animPrefabPos);
	}
	public void AnimSpawnPrefabNoParent(GameObject prefab) {
		SpawnPrefabAtGO(prefab, animPrefabPos, false);
	}
	/// <summary>
	/// The hitbox variants also give the spawned hit boxes to the LivingObjectController and track
	/// the object in tempPrefabs, so the next DoAction or SetDead destroys it.
	/// </summary>
	public void AnimSpawnPrefabHitbox(GameObject prefab) {
		SpawnPrefabHitbox(prefab, animPrefabPos);
	}
	public void AnimSpawnPrefabHitboxNoParent(GameObject prefab) {
		SpawnPrefabHitbox(prefab, animPrefabPos, false);
	}

	public void ActivateBlueBox() {
		loController.SetBlueBoxActive(true);
	}
	public void DeActivateBlueBox() {
		loController.SetBlueBoxActive(false);
	}

	public void ActivateRedBox() {
		loController.SetRedBoxActive(true);
	}
	public void DeActivateRedBox() {
		loController.SetRedBoxActive(false);
	}
	public void SetActMoveSpeed(float val) {
	}

	public void PlaySound(string id) {
		SoundManager.PlayAudioAtPoint(this.transform.position, id);
	}

	public void CanMove() {
		flagActMove = true;
	}
	public void CanAtk() {
		flagActAtk = true;
	}
	/// <summary>
	/// With an Animator the value goes to its SPEED parameter; otherwise it is stored in speed,
	/// which UpdateLegacyAnim reads to switch between idle and run.
	/// </summary>
	public void SetSpeed(float val) {
		if (animator != null) {
			animator.SetFloat("SPEED", val);
		} else {
			speed = val;
		}
	}

	/// <summary>
	/// Both checks also require that the object is alive and that the LivingObjectController is not
	/// stunned, on top of the flag.
	/// </summary>
	public bool IsCanMove() {
		return !isDead && flagActMove && !loController.GetIsStunned();
	}
	public bool IsCanAtk() {
		return !isDead && flagActAtk && !loController.GetIsStunned();
	}
	/// <summary>
	/// A duration of zero or less returns before touching anything, flags included. For a living
	/// object, animTime takes the duration, and FixedUpdate counts it down into the HITSTUN
	/// parameter.
	/// </summary>
	public void DoHitstun(float duration) {
		Debug.Log("DOHITSTUN FOR " + duration);
		if (duration <= 0) {
			return;
		}
		if (!isDead) {
			DoAction("hit");
			animTime = duration;
			if (animator != null) {
				animator.SetFloat("HITSTUN", duration);
				animator.CrossFade("hit", 0.0f);
			}
		}
		flagActMove = false;
		flagActAtk = false;
	}

	/// <summary>
	/// An unknown actionId yields a null act, which still runs and becomes currAction. When a
	/// player chains one attack into another with auto target on, it turns toward the nearest
	/// enemy; at 60 fps the Lerp factor is 0.0167 × 180 ≈ 3, which Lerp clamps to 1, so it snaps
	/// fully.
	/// </summary>
	public void DoAction(string actionId) {
		// Read before currAction is replaced, so it describes the action being left.
		bool wasAttacking = (currAction != null && currAction.type == MyAction.TYPE.ATTACK);
		MyAction act = null;
		actionDict.TryGetValue(actionId, out act);
		DoAction (actionId, act);
		currAction = act;
		if (wasAttacking && GetComponent<PlayerController> () != null && currAction != null && currAction.type == MyAction.TYPE.ATTACK) {
			if (GlobalConst.useAutoTarget) {
				GameObject enemy = EnemyController.GetNearestEnemy (this.transform.position, 0.4f);
				if (enemy != null) {
					Vector3 dir = enemy.transform.position - this.transform.position;
					this.transform.rotation = Quaternion.Lerp(this.transform.rotation,
						Quaternion.LookRotation(new Vector3(dir.x, 0.0f, dir.z), Vector3.up), Time.deltaTime * 180);
				}
			}
		}
	}
	/// <summary>
	/// Does not set currAction itself; the one-argument overload does, but EcAtkInput and OnInput's
	/// legacy path call this directly, leaving currAction unchanged.
	/// </summary>
	public void DoAction(string actionId, MyAction act) {
		if (myboy != null) {
			myboy.Dash (actionId == "dash");
		}
		CullTempPrefabs();
		loController.SetCurrAct(act);
		// Boxed, so the value overload is chosen and not SendMessage(string, SendMessageOptions).
		this.SendMessage("SetActMoveSpeed", (object)0.0f);
		if (animPrefabPos != string.Empty) {
			animPrefabPos = string.Empty;
		}

		ActivateBlueBox();

		if (animator != null) {
			animator.ResetTrigger("ATKLIGHT");
			animator.ResetTrigger("ATKHEAVY");
			animator.ResetTrigger("SPECIAL");
			animator.ResetTrigger("DASH");
			// A registered action locks both flags until FixedUpdate's countdown or a later null
			// action. A null action other than hit unlocks them, while an unregistered hit leaves
			// them as DoHitstun set them.
			if (act != null) {
				flagActMove = false;
				flagActAtk = false;
			} else if (actionId != "hit") {
				flagActMove = true;
				flagActAtk = true;
			}
			DeActivateRedBox();
			ActivateBlueBox();


			// A zero targetFace means no facing was requested; only the horizontal part is used,
			// so the object never tilts.
			if (targetFace != Vector3.zero) {
				this.transform.rotation = Quaternion.LookRotation(new Vector3(targetFace.x, 0.0f, targetFace.z), Vector3.up);
			}
		} else {
			// Legacy path: an unregistered actionId is played as a clip of that same name, and
			// animTime takes the clip's length.
			legacyHitTimer.use = false;
			legacySoundTimer.use = false;
			DeActivateRedBox();
			currAnimation = actionId;
			if (act != null) {
				GetComponent<Animation>().CrossFade(act.animation);
				animTime = GetComponent<Animation>()[act.animation].length;
				if (act.particleAttach != null) {
					// Timers restart at atTime, and UpdateLegacyAnim spawns each particle when its
					// timer runs out.
					foreach(MyAction.ParticleAttach pa in act.particleAttach) {
						pa.timer = pa.atTime;
						pa.use = true;
					}
				}
				if (act.legacySoundId != string.Empty) {
					legacySoundTimer.soundId = act.legacySoundId;
					legacySoundTimer.start = act.legacySoundStart;
					legacySoundTimer.use = true;
				}
			} else {
				GetComponent<Animation>().CrossFade(currAnimation);
				animTime = GetComponent<Animation>()[currAnimation].length;
			}
			flagActMove = false;
			flagActAtk = false;

			if (act != null && act.type == MyAction.TYPE.ATTACK) {
				Attack atk = (Attack) act;
				// A legacyHitEnd of 0 keeps the red box open for the whole action. Otherwise both
				// bounds count down from the action's start: with start 0.2 and end 0.5, the box
				// opens after 0.2 s and closes at about 0.5 s.
				if (atk.legacyHitEnd == 0) {
					ActivateRedBox();
					legacyHitTimer.use = false;
				} else {
					legacyHitTimer.start = atk.legacyHitStart;
					legacyHitTimer.end = atk.legacyHitEnd;
					legacyHitTimer.use = true;
					legacyHitTimer.hasStart = false;

				}
			}
		}
	}

	/// <summary>
	/// Returns true when nothing is running or when the follow-up id for this input is registered.
	/// A follow-up id containing "special" is also fired as its own trigger. SPECIAL always returns
	/// false once an action runs. Only called on the Animator path, which uses animator unchecked.
	/// </summary>
	protected bool HasNextInput(MoveInput.INPUT moveInput) {
		if (currAction == null || actionDict == null) {
			return true;
		}
		switch (moveInput) {
		case MoveInput.INPUT.ATKLIGHT:
			if (actionDict.ContainsKey(currAction.nextLight)) {
				if (currAction.nextLight.Contains("special")) {
					animator.SetTrigger(currAction.nextLight);
				}
				return true;
			}
			break;
		case MoveInput.INPUT.ATKHEAVY:
			if (actionDict.ContainsKey(currAction.nextHeavy)) {
				if (currAction.nextHeavy.Contains("special")) {
					animator.SetTrigger(currAction.nextHeavy);
				}
				return true;
			}
			break;
		case MoveInput.INPUT.DASH:
			if (actionDict.ContainsKey(currAction.nextDash)) {
				if (currAction.nextDash.Contains("special")) {
					animator.SetTrigger(currAction.nextDash);
				}
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Unknown ids do nothing; a known one starts without changing currAction.
	/// </summary>
	public void EcAtkInput(string actionId) {
		MyAction act = null;
		if (actionDict.TryGetValue(actionId, out act)) {
			DoAction (actionId, act);
		}

	}
	/// <summary>
	/// Ignored while attacks are locked, after the game has ended, or while stunned.
	/// </summary>
	public void OnInput(MoveInput.INPUT moveInput) {
		if (!flagActAtk || hasEnded || loController.GetIsStunned()) {
			return;
		}
		if (animator != null) {
			// Stale triggers are cleared first so at most one input trigger is pending.
			animator.ResetTrigger("ATKLIGHT");
			animator.ResetTrigger("ATKHEAVY");
			animator.ResetTrigger("SPECIAL");
			animator.ResetTrigger("DASH");

			bool hasNext = HasNextInput(moveInput);
			switch(moveInput) {
			case MoveInput.INPUT.ATKLIGHT:
				if (hasNext)
					animator.SetTrigger("ATKLIGHT");
				break;
			case MoveInput.INPUT.ATKHEAVY:
				if (hasNext)
					animator.SetTrigger("ATKHEAVY");
				break;
			case MoveInput.INPUT.SPECIAL:
				if (hasNext)
					animator.SetTrigger("SPECIAL");
				break;
			case MoveInput.INPUT.DASH:
				if (hasNext)
					animator.SetTrigger("DASH");
				break;
			}
		} else if (IsCanAtk()){
			if (moveInput == MoveInput.INPUT.ATKLIGHT) {
				// On the legacy path, a light attack starts the first ATTACK found in the
				// dictionary's enumeration order, whatever its id.
				foreach(KeyValuePair<string, MyAction> kvp in actionDict) {
					if (kvp.Value.type == MyAction.TYPE.ATTACK) {
						DoAction(kvp.Value.actionId, kvp.Value);
						break;
					}
				}
			} 
			if (moveInput == MoveInput.INPUT.SPECIAL) {
				// Nothing happens while no "cast" action is registered (no special owned).
				EcAtkInput("cast");
			}
		}
	}
	/// <summary>
	/// A null value is ignored and keeps the existing dictionary, which is the empty one made in
	/// Awake.
	/// </summary>
	public void SetActionDict(Dictionary<string, MyAction> val) {
		if (val != null) {
			actionDict = val;
		}
	}

	/// <summary>
	/// Setting the current value again does nothing, so temp prefabs are destroyed only on a real
	/// change. On the legacy path, death lasts 3× the clip length and at least 2 s; a 0.5 s clip
	/// gives max(1.5, 2) = 2 s before UpdateLegacyAnim calls DoneDead.
	/// </summary>
	public void SetDead(bool val) {
		if (isDead == val) {
			return;
		}
		CullTempPrefabs();
		isDead = val;
		if (isDead) {
			if (animator != null) {
				animator.CrossFade("die", 0.0f);
			} else {
				GetComponent<Animation>().CrossFade("die");
				currAnimation = "die";
				animTime = Mathf.Max(GetComponent<Animation>()[currAnimation].length * 3.0f, 2.0f);
			}

		} else {
			if (animator != null) {
				animator.CrossFade("idle", 1f);
			}
		}

	}

	/// <summary>
	/// A zero vector stays zero, which DoAction treats as no facing.
	/// </summary>
	public void SetTargetFace(Vector3 target) {
		targetFace = target.normalized;
	}
	/// <summary>
	/// Each object is detached before Destroy, which Unity carries out only later in the frame, so
	/// it leaves the hierarchy at once.
	/// </summary>
	public void CullTempPrefabs() {
		if (tempPrefabs == null) {
			return ;
		}
		foreach(GameObject go in tempPrefabs) {
			if (go != null) {
				go.transform.parent = null;
				Object.Destroy(go);
			}
		}
		tempPrefabs.Clear();
	}

	/// <summary>
	/// Needs a non-null animator; only base layer 0 is checked.
	/// </summary>
	public bool IsNormalAttack() {
		return (animator.GetCurrentAnimatorStateInfo (0).IsName ("attack1")
		||  animator.GetCurrentAnimatorStateInfo (0).IsName ("attack2")
		||  animator.GetCurrentAnimatorStateInfo (0).IsName ("Hattack1")
		||  animator.GetCurrentAnimatorStateInfo (0).IsName ("Hattack2")
		||  animator.GetCurrentAnimatorStateInfo (0).IsName ("attack3"));
	}
	/// <summary>
	/// The legacy clip now playing as an action; empty means idle or run locomotion.
	/// </summary>
	private string currAnimation = string.Empty;
	private Vector3 targetFace = Vector3.zero;
	private bool flagActMove = true;
	private bool flagActAtk = true;
	private string animPrefabPos = string.Empty;

	private Dictionary<string, MyAction> actionDict;
	private MyAction currAction;
	private GlobalConst.DelegateVoid updateDelegate;
	/// <summary>
	/// Seconds left in the current action, hitstun or death animation.
	/// </summary>
	private float animTime;

	private struct LegacyHitTimer {
		public float start;
		public float end;
		public bool use;
		public bool hasStart;
	}
	private LegacyHitTimer legacyHitTimer;

	private struct LegacySoundTimer {
		public string soundId;
		public float start;
		public bool use;
	}
	private LegacySoundTimer legacySoundTimer;
	private float speed = 0.0f;
	private bool isDead;
	private bool hasEnded;

	/// <summary>
	/// Created in Start; SpawnPrefabHitbox creates it if a spawn comes first.
	/// </summary>
	private List<GameObject> tempPrefabs = null;

	public StateManager myboy = null;
	void Awake() {
		actionDict = new Dictionary<string, MyAction>();
		animator = GetComponent<Animator>();
		loController = GetComponent<LivingObjectController>();
		if (animator == null) {
			updateDelegate = UpdateLegacyAnim;
		}
		legacyHitTimer.use = false;
		legacySoundTimer.use = false;
	}

	void Start() {
		tempPrefabs = new List<GameObject>();
	}
	// Update is called once per frame
	void Update () {
		if (!hasEnded) {
			if (GameController.GetHasEnded()) {
				hasEnded = true;
			}
		} else {
			flagActAtk = false;
			flagActMove = false;
		}
	}
	/// <summary>
	/// Time.deltaTime inside FixedUpdate is the fixed step. With an Animator, the countdown unlocks
	/// the flags at zero only if currAction is null.
	/// </summary>
	protected void FixedUpdate() {
		if (updateDelegate != null) {
			updateDelegate();
		}
		if (animator != null && animTime > 0) {
			animTime -= Time.deltaTime;
			if (animTime <= 0) {
				animTime = 0;
				Debug.Log(actionDict.ContainsKey("idle"));
				if (currAction == null) {
					flagActMove = true;
					flagActAtk = true;
				}

			}
			animator.SetFloat("HITSTUN", animTime);
		}
	}
	protected void UpdateLegacyAnim() {
		// With no action running, only switches idle to run when speed is above 0 and run to idle
		// when it is 0.
		if (currAnimation == string.Empty) {
			if (GetComponent<Animation>().IsPlaying("idle")) {
				if (speed > 0) {
					GetComponent<Animation>().CrossFade("run");
				}
			} else if (GetComponent<Animation>().IsPlaying("run")) {
				if (speed == 0) {
					GetComponent<Animation>().CrossFade("idle");
				}
			}
			return ;
		}

		MyAction act = loController.GetCurrAct();
		if (act != null && act.particleAttach != null) {
			foreach(MyAction.ParticleAttach pa in act.particleAttach) {
				if (pa.use) {
					pa.timer -= Time.deltaTime;
					if (pa.timer <= 0) {
						this.SpawnPrefabAtGO(pa.particle, pa.attachTo);
						pa.use = false;
					}
				}
			}
		}
		if (legacySoundTimer.use) {
			legacySoundTimer.start -= Time.deltaTime;
			if (legacySoundTimer.start <= 0) {
				PlaySound(legacySoundTimer.soundId);
				legacySoundTimer.use = false;
			}
		}
		// The end is checked only after the box opened, so an end at or below the start closes it
		// one tick after opening.
		if (legacyHitTimer.use) {
			legacyHitTimer.start -= Time.deltaTime;
			legacyHitTimer.end -= Time.deltaTime;
			if (!legacyHitTimer.hasStart) {
				if (legacyHitTimer.start <= 0) {
					ActivateRedBox();
					legacyHitTimer.hasStart = true;
				}
			} else {
				if (legacyHitTimer.end <= 0) {
					DeActivateRedBox();
					legacyHitTimer.use = false;
				}
			}
		}
		// When the clip runs out, a living object fires DoEventCast after "cast", returns to idle,
		// drops the action and unlocks; a dead one calls DoneDead on the LivingObjectController.
		animTime -= Time.deltaTime;
		if (animTime <= 0) {
		    if (!isDead) {
		        if (currAnimation == "cast") {
		            this.SendMessage("DoEventCast");
		        }
		        GetComponent<Animation>().CrossFade("idle");
		        currAnimation = string.Empty;
		        loController.SetCurrAct(null);
		        flagActAtk = true;
		        flagActMove = true;
		        DeActivateRedBox();
		        ActivateBlueBox();
		    } else {
                loController.DoneDead();
            }
		}
	}
	/// <summary>
	/// Returns null for a null prefab. When goName matches a transform, the copy takes that
	/// transform's pose and this object's scale, and is parented there if stickParent is set.
	/// Otherwise it uses this object's pose and is never parented.
	/// </summary>
	protected GameObject SpawnPrefabAtGO(GameObject prefab, string goName, bool stickParent = true) {
		if (prefab == null) {
			return null;
		}
		Transform targetTransform = FindTransform(this.gameObject, goName);
		Debug.Log("SpawnPrefab " + prefab +"at " + goName + " - " + targetTransform);
		GameObject go;
		if (targetTransform != null) {
			go = (GameObject) Object.Instantiate(prefab, targetTransform.position, Quaternion.identity);
			go.transform.localScale = this.transform.localScale;
			go.transform.rotation = targetTransform.rotation;
			go.transform.position = targetTransform.position;
			if (stickParent) {
				go.transform.parent = targetTransform;
			}
		} else {
			go = (GameObject) Object.Instantiate(prefab, this.transform.position, Quaternion.identity);
			go.transform.localScale = this.transform.localScale;
			go.transform.rotation = this.transform.rotation;
			go.transform.position = this.transform.position;
		}
		return go;
	}
	/// <summary>
	/// Every HitBoxController on the copy or its children is bound to loController and switched on.
	/// </summary>
	protected void SpawnPrefabHitbox(GameObject prefab, string goName, bool stickParent = true) {
		GameObject go = SpawnPrefabAtGO(prefab, goName, stickParent);
		if (go == null) {
			return;
		}
		HitBoxController[] hbcs = go.GetComponentsInChildren<HitBoxController>();
		foreach (HitBoxController hbc in hbcs) {
			hbc.SetParent(loController);
			hbc.SetActive(true);
		}
		
		hbcs = go.GetComponents<HitBoxController>();
		
		foreach (HitBoxController hbc in hbcs) {
			hbc.SetParent(loController);
			hbc.SetActive(true);
		}
		if (tempPrefabs == null) {
			tempPrefabs = new List<GameObject>();
		}
		tempPrefabs.Add(go);
	}

	/// <summary>
	/// Returns the first match in GetComponentsInChildren order, which includes go itself and skips
	/// inactive children, or null.
	/// </summary>
	public static Transform FindTransform(GameObject go, string goName) {
		if (go == null) {
			return null;
		}
		Transform [] myTransforms = go.GetComponentsInChildren<Transform>();
		foreach (Transform t in myTransforms) {
			if (t.name == goName) {
				return t;
			}
		}
		return null;
	}

}
