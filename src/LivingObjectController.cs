/*
 * Holds a character's HP, MP, stats and hit boxes, which Start splits into blue boxes (can be hit)
 * and red boxes (deal hits) from child HitBoxControllers. The LOAnimationController on the same
 * object opens and closes the boxes and sets the current action, which is read here for damage and
 * projectiles. OnWeaponHit turns the current attack into a Damage call on a target, once per
 * target until hittedList is cleared. Damage applies defence, modifiers and effects and calls Die
 * at zero HP, and state changes go out through SendMessage. Start must run before the stat getters
 * and box methods, because it fills the box arrays and the stats and statMods defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class LivingObjectController : MonoBehaviour {
	[System.Serializable]
	public class StatMods {
		public float atk = 1.0f;
        public float movespeed = 1.0f;
        public float defP = 1.0f;
        public float defM = 1.0f;
        public float dmgReceived = 1.0f;
	}
    /// <summary>
    /// Awake copies this inspector value into maxHp.
    /// </summary>
    public int hp = 100;
	private int maxHp;
    private float baseAtk = 10;
	public int mp;
	private int maxMp;
	private bool invulnerable;
    public StatMods statMods = null;
	public WeaponTrail weaponTrail;
	protected bool fromPlayer = false;

	private LOAnimationController loac;
	public float blueBoxRange = 0.1f;
	public bool canTowerTarget = true;
	public void SetFromPlayer(bool val) {
		fromPlayer = val;
	}
	public void SetMuzzle(GameObject go) {
		muzzle = go;
	}
	public void SetHpMaxHp(int val) {
		hp = maxHp = val;
	}
	/// <summary>
	/// Rounds defence times its modifier: 5 × 0.5 = 2.5 gives 2, since ties round to even. On any
	/// exception, such as stats or statMods still null before Start, it logs and returns 1.
	/// </summary>
	public int GetDefP() {
		try {
			return Mathf.RoundToInt(stats.defP * statMods.defP);
		} catch (System.Exception e) {
			Debug.Log(this.name + " " + stats + " " + statMods);
			Debug.LogError (e.Message);
		}
		return 1;
	}
	public int GetDefM() {
		return Mathf.RoundToInt(stats.defM * statMods.defM);
    }
    public int GetAtk() {
        return Mathf.RoundToInt(stats.atk * statMods.atk);
    }
    public int GetCurrentHp() {
        return hp;
    }
    public int GetMaxHp() {
        return maxHp;
    }
	public int GetCurrentMp() {
		return mp;
	}
	public int GetMaxMp() {
		return maxMp;
	}
	public float GetHittableRange() {
		return blueBoxRange;
	}

	public void ClearHittedList() {
		if (hittedList != null) {
			hittedList.Clear();
		}
	}
	public void SetBoxActive(bool red, bool blue) {
		SetRedBoxActive(red);
		SetBlueBoxActive(blue);
	}
	/// <summary>
	/// Turning the boxes on passes false and then true to each box, so an already open box goes
	/// through a new activation.
	/// </summary>
	public void SetRedBoxActive(bool val) {
		redBoxActive = val;
		foreach(HitBoxController hbc in redBoxes) {
			if (val) {
				hbc.SetActive(!val);
			}
			hbc.SetActive(val);
		}

		// Closing always empties hittedList. Opening empties it only on the Animator path outside
		// the five normal attack states.
		if (val) {
			if (loac != null && loac.animator != null && !loac.IsNormalAttack()) {
				ClearHittedList();
			}
		} else {
			ClearHittedList();
		}
		// A projectile is fired each time the boxes open during an ATTACK action that has one.
		if (val && currAction != null && currAction.type == MyAction.TYPE.ATTACK) {
			Attack atk = (Attack) currAction;
			if (atk.projectile != null) {
				Fire(atk);
			}
		}
		if (weaponTrail != null) {
			if (val) {
				weaponTrail.StartTrail(0.5f, 0.4f);
			} else {
				weaponTrail.FadeOut(0.1f);
			}
		}
	}
	public void SetBlueBoxActive(bool val) {
		// An unchanged value returns early, so the boxes are not re-toggled.
		if (blueBoxActive == val) return;
		blueBoxActive = val;
		foreach(HitBoxController hbc in blueBoxes) {
			hbc.SetActive(val);
		}
	}
	public void SetCurrAct(MyAction act) {
		currAction = act;
	}
	public MyAction GetCurrAct() {
		return currAction;
	}

	public bool BlueBoxActive() {
		return blueBoxActive;
	}
	public bool RedBoxActive() {
		return redBoxActive;
	}

    public int HP() {
        return hp;
    }
    public float HPFrac() {
        return ((float)(hp)) / ((float)(maxHp));
    }

    public bool IsAlive() {
        return (hp > 0);
    }
    public bool CanAct() {
        return IsAlive();
    }
    /// <summary>
    /// Does nothing for a dead object and caps at maxHp.
    /// </summary>
    public void Heal(int value)
    {
        if (!IsAlive())
            return;
        hp += value;
        if (hp > maxHp)
            hp = maxHp;
    }
	/// <summary>
	/// Example: PHYSICAL damage 30 with defP 8 gives max(1, 22) = 22, then dmgReceived 1.5 gives
	/// ceil(33) = 33. UNTYPED skips defence and the modifier. Returns the incoming damage argument,
	/// not the amount applied.
	/// </summary>
	public int Damage(int damage, Vector3 direction, AtkEffects[] effects, Attack.ATKTYPE atkType = Attack.ATKTYPE.UNTYPED, bool fromPlayer = false) {
		int dmg = damage;
		switch(atkType) {
		case Attack.ATKTYPE.PHYSICAL:
			dmg = Mathf.Max(1, dmg - GetDefP());
			break;
		case Attack.ATKTYPE.MAGIC:
			dmg = Mathf.Max(1, dmg - GetDefM());
			break;
		}
		if (atkType != Attack.ATKTYPE.UNTYPED) {
			dmg = Mathf.CeilToInt(dmg * statMods.dmgReceived);
		}
		// While invulnerable, HP and the HUD are untouched, but OnDamage, effects and the death
		// check still run.
		if (!invulnerable) {
			hp -= dmg;
			Color col = Color.white;
			switch(atkType) {
			case Attack.ATKTYPE.MAGIC:
				col = Color.yellow;
				break;
			case Attack.ATKTYPE.PHYSICAL:
				col = Color.red;
				break;
			case Attack.ATKTYPE.UNTYPED:
				col = Color.magenta;
				break;
			}
			InGameUIController.ShowHUDText(this.transform, dmg.ToString(), col);

		}
		this.SendMessage("OnDamage", fromPlayer);
		if (effects != null) {
			foreach(AtkEffects eff in effects) {
				switch(eff.effect) {
				case AtkEffects.EFFECT.HITSTUN:
					if (loac != null) {
						// Hitstun is skipped while this object is in an attack action and is
						// scaled by its hitstun resistance.
						if (currAction == null || currAction.type != MyAction.TYPE.ATTACK) {
							loac.DoHitstun(eff.duration * BaseEffect.GetEffectiveVal(stats.resistances, AtkEffects.EFFECT.HITSTUN));
						}
					}
					break;
				default:
					BaseEffect.ApplyEffect(eff, this, direction);
					break;
				}
			}
		}

		if (hp <= 0) {
			Die();
		}

		return damage;	
	}
	/// <summary>
	/// After the game has ended HP is left as is; otherwise it loses 1 and dies at zero.
	/// </summary>
	public int PingExitForCrystal() {
		if (GameController.GetHasEnded()) {
			return hp;
		}
		hp-= 1;
		if (hp <= 0) {
			Die(true, true);
		}
		return hp;
	}
    public void OnWeaponHit(LivingObjectController target, Vector3 impactPos) {
		// Ignored while the red boxes are closed.
		if (!redBoxActive) {
			return;
		}
		if (hittedList == null) {

			hittedList = new List<LivingObjectController>();
		}
		if (hittedList.Contains (target)) {
			return;
		}
		// The target is recorded before the action checks, so a non-attack action also marks it as
		// hit.
		hittedList.Add (target);
		MyAction act = currAction;
		Attack atk = null;
		if (act == null) {
			Debug.LogError("currAction is NULL!!");
			return;
		}
		if (act.type == MyAction.TYPE.ATTACK) {
			atk = (Attack) act;
		} else {
			return;
		}


		// Damage is ceil(atk.damage × GetAtk()), such as 1.5 × 10 = 15, and the direction points
		// from the target toward this object.
		target.Damage(Mathf.CeilToInt(atk.damage * GetAtk()), (this.transform.position - target.transform.position).normalized, atk.effects, atk.atkType, fromPlayer);
		ParticleManager.SpawnHitParticle (impactPos);
        SoundManager.PlayAudioAtPoint(impactPos, atk.hitSound);
		this.gameObject.SendMessage("CCOnWeaponHit");
		if (atk.crunchyTime) {
			CrunchyTime.DoCrunchyTime();
			ThinksquirrelSoftware.Utilities.CameraShake.Shake();

		}
	}
	/// <summary>
	/// Caps at maxHp but does not call Die when a negative value takes HP to zero or below.
	/// </summary>
	public void AddHp(int val) {
		hp += val;
		if (hp > maxHp) {
			hp = maxHp;
		}
	}
	public void AddMp(int val) {
		mp += val;
		if (mp >= maxMp) {
			mp = maxMp;
		}
	}
	public GenericStats GetStats() {
		return stats;
	}
	public Vector3 GetCenterPos() {
		if (centerGO == null) {
			return  transform.position;
		} else {
			return centerGO.transform.position;
		}

	}
	/// <summary>
	/// HP is forced to 0 and the red and blue boxes are closed before OnDeath is sent. Without a
	/// LivingObjectController on the animation side, or with doDeadAnim false, DoneDead is called
	/// at once.
	/// </summary>
	public void Die(bool playerKill = true, bool doDeadAnim = true) {
		hp = 0;
		SetRedBoxActive(false);
		SetBlueBoxActive(false);
		this.SendMessage("OnDeath", playerKill);
		if (loac != null) {
			loac.SetDead(true);
			if (doDeadAnim == false) {
                DoneDead();
			}
		} else {
            Debug.Log("WEIIRD");
			DoneDead();
		}
        Debug.Log("DIEE");
    }

	/// <summary>
	/// Sends OnDoneDeath; boss objects also ask bossDie to check.
	/// </summary>
	public void DoneDead() {
        Debug.Log("DoneDead");
        this.SendMessage("OnDoneDeath");

        if (BossObject) {
            bossDie.CheckDead();
        }
	}
	/// <summary>
	/// The int casts drop any fraction, so 99.9 becomes 99.
	/// </summary>
	public void SetStats(GenericStats stats) {
		hp = (int)stats.hp;
		maxHp = (int)stats.hp;
		maxMp = (int)stats.mp;
		baseAtk = stats.atk;
		this.stats = stats;
	}
	/// <summary>
	/// The copy keeps the prefab's rotation and goes to the named child when found, else to this
	/// object's position.
	/// </summary>
	public void SpawnGO(GameObject tospawn) {
		string spawnAtName = string.Empty;
		Debug.Log(spawnAtName + " " + tospawn);
		GameObject go = (GameObject) GameObject.Instantiate(tospawn);
		Transform sa = this.gameObject.transform.FindChild(spawnAtName);
		if (sa != null) {
			go.transform.position = sa.position;
		} else {
			go.transform.position = this.transform.position;

		}
	}

	public bool GetIsStunned() {
		return isStunned;
	}
	public void SetIsStunned(bool val) {
		if (isStunned == val) {
			return;
		}
		Debug.Log("SETSTUNNED " + val);
		isStunned = val;

	}

	public void SetInvulnerable(bool val) {
		invulnerable = val;
	}
	private Vector3 targetFace = Vector3.zero;

	private bool redBoxActive;
	private bool blueBoxActive;
	private MyAction currAction;

	/// <summary>
	/// Filled in Start from the HitBoxControllers on this object and its children.
	/// </summary>
	private HitBoxController[] redBoxes;
	private HitBoxController[] blueBoxes;

	/// <summary>
	/// Targets already hit during the current opening of the red boxes.
	/// </summary>
	public List<LivingObjectController> hittedList;

	private GenericStats stats;
	private bool isStunned;
	private GameObject muzzle = null;
	public GameObject centerGO = null;

    public bool BossObject;
    public BossDie bossDie;
	void Awake() {
        maxHp = hp;
	}

	/// <summary>
	/// The first blue box becomes centerGO unless one was set. Every box gets this controller as
	/// parent and this tag, and the blue boxes start open.
	/// </summary>
	void Start () {
		loac = GetComponent<LOAnimationController> ();
        HitBoxController[] hitboxControllers = GetComponentsInChildren<HitBoxController>();
		List<HitBoxController> blueBoxList = new List<HitBoxController>();
		List<HitBoxController> redBoxList = new List<HitBoxController>();
		foreach(HitBoxController hbc in hitboxControllers) {
			if (hbc.isBlueBox) {
				blueBoxList.Add(hbc);
				if (centerGO == null) {
					centerGO = hbc.gameObject;
				}
			} else {
				redBoxList.Add(hbc);
			}
			hbc.SetParent(this);
			hbc.tag = this.tag;
		}
		blueBoxes = blueBoxList.ToArray();
		redBoxes = redBoxList.ToArray();

		SetBlueBoxActive(true);
		// Without a muzzle from SetMuzzle, a child named "muzzle" is used, or else this object.
		if (muzzle == null) {
			Transform muzzleT = this.gameObject.transform.FindChild("muzzle");
			if (muzzleT != null) {
				muzzle = muzzleT.gameObject;
			} else {
				muzzle = this.gameObject;
			}
		}
		// Replaces any inspector value with the first WeaponTrail on this object or its children,
		// or null.
		weaponTrail = GetComponentInChildren<WeaponTrail>();
		if (centerGO == null) {
			centerGO = this.gameObject;
		}
		if (stats == null) {
			stats = new GenericStats();
		}
		if (statMods == null) {
			statMods = new StatMods();
		}
	}
	void Update () {
		if (weaponTrail != null) {
			if (weaponTrail.time > 0) {
				weaponTrail.Itterate(Time.time - Time.deltaTime + 0.033f);
			} else {
				weaponTrail.ClearTrail();
			}
			weaponTrail.UpdateTrail(Time.time, Time.deltaTime);
		}
		// After the game ends this object becomes invulnerable and stays so.
		if (GameController.GetHasEnded() && !invulnerable) {
			SetInvulnerable(true);
		}
	}
	/// <summary>
	/// The projectile spawns at the muzzle's pose. It gets atk.damage × GetAtk() unrounded plus
	/// this tag and fromPlayer, and the prefab must carry a ProjectileController.
	/// </summary>
	protected void Fire(Attack atk) {
		GameObject go = GameObject.Instantiate(atk.projectile, muzzle.transform.position, muzzle.transform.rotation) as GameObject;
		ProjectileController pc = go.GetComponent<ProjectileController>();
		pc.SetDamage(atk.damage * GetAtk(),
               atk.effects, atk.atkType);
		pc.SetTag(this.tag);
		pc.SetFromPlayer(fromPlayer);
		pc.SetSpeed(1.0f, muzzle.transform.forward);
        SoundManager.PlayAudioAtPoint(muzzle.transform.position, atk.hitSound);

	}

}
