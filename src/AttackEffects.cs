/*
 * Runs timed status effects as components on a living object. ApplyEffect checks the target, uses
 * CullEffectsTo to end any effect of the same damaging kind already there, adds the matching
 * subclass and calls InitEffect. InitEffect runs the subclass Init, which reads the effect data,
 * scales it by the target's resistances through GetEffectiveVal and may end the effect at once.
 * Otherwise it builds a per-frame chain of duration countdown, optional periodic ticks and
 * OnUpdate. Unity then calls Start, which runs OnStart to apply the change. EndMe is reached by
 * expiry, culling, forced removal or failed setup; it fires leftover ticks, calls OnEnd to undo
 * the change and destroys the component.
 */
using UnityEngine;

/// <summary>
/// Base component that every effect here derives from. Subclasses override the protected hooks, and
/// they set duration, plus tickTime if they want periodic OnTick calls, inside Init.
/// </summary>
public class BaseEffect : MonoBehaviour {

	/// <summary>
	/// Seconds left, counted down each frame by UpdateDuration. It can go negative by the last
	/// frame's overshoot, and EndMe adds it to tickTimer. CullEffectsTo compares it to pick the
	/// shortest-lived effect.
	/// </summary>
	protected float duration;
	/// <summary>
	/// Assigned by InitEffect before Init runs, so Init and GetEffectiveVal(BaseEffect) can read
	/// it.
	/// </summary>
	protected AtkEffects effectData;
	
	/// <summary>
	/// Seconds between OnTick calls; zero or less means no tick step is added. It must be set
	/// inside Init because InitEffect reads it right after Init returns.
	/// </summary>
	public float tickTime;
	
	// Tick timer
	float tickTimer;
	// Tells whether we start the logic or not
	protected bool hasStarted;
	
	/// <summary>
	/// Set only by EndMe. It stops Start, later steps of the current chain and CullEffectsTo from
	/// acting on an effect whose Destroy is still pending until the end of the frame.
	/// </summary>
	protected bool markForDeath;
	
	/// <summary>
	/// Instance made from effect.vfx and parented to the target; EndMe unparents and destroys it.
	/// tickVfx holds the prefab itself, which is instantiated unparented at the target's position.
	/// </summary>
	protected GameObject vfx;
	protected GameObject tickVfx;
	
	protected Vector3 direction;
	
	/// <summary>
	/// Per-frame chain built by InitEffect; it is null before InitEffect and after EndMe.
	/// </summary>
	GlobalConst.DelegateVoid updateDelegate;
	
	/// <summary>
	/// Initialization call,
	/// this is the fallback so anything missing does not break the game
	/// </summary>
	public void InitEffect(AtkEffects effect, Vector3 direction) {
		
		// Assigned before Init because subclass Init calls GetEffectiveVal(this), which reads
		// effectData.effect.
		this.effectData = effect;
		this.Init(effect, direction);
		
		if (markForDeath) {
			return;
		}

		updateDelegate = UpdateDuration;
		if (tickTime > 0) {
			// Starting at zero makes the first UpdateTick, on the first frame, fire a tick at
			// once. For example, tickTime 1 and a 0.02 s frame leave tickTimer at 0.98.
			tickTimer = 0.0f;
			updateDelegate += UpdateTick;
		}
		// Calls run in the order added: duration, then tick, then OnUpdate. If duration runs out,
		// EndMe clears the chain while it is still being invoked, so the later steps check markForDeath.
		updateDelegate += OnUpdate;

		if (effect.vfx != null) {
			GameObject vfx = GameObject.Instantiate(effect.vfx) as GameObject;
			vfx.transform.parent = this.transform;
			vfx.transform.localPosition = Vector3.zero;
			this.vfx = vfx;
		}
		tickVfx = effect.tickVfx;

	}
	
	/// <summary>
	/// Ends with whatever duration is left. A positive remainder raises tickTimer in EndMe, so no
	/// catch-up ticks fire.
	/// </summary>
	public void RemoveForced() {
		EndMe();
	}
	
	public void OnDeath(bool playerKill = false) {
		EndMe();
	}

	#region Unity Container Control
	void Awake() {
	}
	
	/// <summary>
	/// Unity calls Start before this component's first Update, so OnStart sees what Init set. EndMe
	/// calls OnEnd only once hasStarted is set here, so an effect ended before Start never undoes a
	/// change it did not make.
	/// </summary>
	void Start() {
		if (markForDeath) {
			return;
		}

		hasStarted = true;
		OnStart();

		// Effects without ticks show tickVfx once at the start, at the target's current position.
		if (tickTime <= 0 && tickVfx != null) {
			GameObject tempVfx = GameObject.Instantiate(tickVfx) as GameObject;
			tempVfx.transform.position = this.transform.position;
		}
	}
	
	void Update() {

		if (updateDelegate != null) {
			updateDelegate();
		} else {
			Debug.LogError("updateDelegate for effect is NULL?? " + this.name);
		}
	}

	/// <summary>
	/// Updates the tick.
	/// </summary>
	void UpdateTick() {
		// EndMe has already fired the ticks of the final frame.
		if (markForDeath) {
			return;
		}
		// Fires at most one tick per frame; after a long frame the missed tick fires on the next
		// frame. For example, tickTime 1, tickTimer 0.1 and a 0.3 s frame give -0.2, then one
		// tick, then 0.8.
		tickTimer -= Time.deltaTime;
		if (tickTimer <= 0) {
			tickTimer += tickTime;
			OnTick();
			if (tickVfx != null) {
				GameObject tempVfx = GameObject.Instantiate(tickVfx) as GameObject;
				tempVfx.transform.position = this.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Updates the duration.
	/// </summary>
	void UpdateDuration() {
		// Being first in the chain, this ends the effect before the same frame's tick and OnUpdate
		// steps.
		duration -= Time.deltaTime;
		if (duration <= 0) {
			EndMe();
		}
	}
	#endregion
	#region Effect Control
	/// <summary>
	/// Ends the effect.
	/// </summary>
	protected void EndMe() {
		// Reached from subclass Init and OnStart, UpdateDuration, CullEffectsTo, RemoveForced and
		// OnDeath.
		markForDeath = true;
		updateDelegate = null;

		if (vfx != null) {
			Debug.Log("Kill the vfx " + vfx);
			vfx.transform.parent = null;
			GameObject.Destroy(vfx);
		}
		// On expiry, duration holds the negative overshoot; on an early end, it holds the positive
		// remainder. For example, tickTime 1, tickTimer 0.3 and duration -0.5 give -0.2, so one
		// OnTick fires and tickTimer ends at 0.8; with 2 s left, nothing fires. These ticks spawn
		// no tickVfx.
		if (this.tickTime > 0) {
			tickTimer += duration;
			while (tickTimer <= 0) {
				tickTimer += tickTime;
				OnTick();
			}
		}
		
		if (hasStarted) {
			OnEnd();
		}
		// Removes only this component; the target GameObject stays.
		GameObject.Destroy(this);
	}
	#endregion

	#region Wrappers

	/// <summary>
	/// The default drops direction and passes on to the one-argument Init; EffectKnockBack
	/// overrides this overload to use direction.
	/// </summary>
	protected virtual void Init(AtkEffects effect, Vector3 direction ) {
		Init (effect);
	}
	
	/// <summary>
	/// Use this instead of the Init function. 
	/// Called when the init is called explicitly.
	/// </summary>
	protected virtual void Init(AtkEffects effect ) {
	}
	
	/// <summary>
	/// Called when the effect is added to the player
	/// </summary>
	protected virtual void OnStart () { 
	}
	
	/// <summary>
	/// Called when the effect has expored
	/// </summary>
	protected virtual void OnEnd() {
	}
	
	/// <summary>
	/// Called for Tick effects only.
	/// </summary>
	protected virtual void OnTick () { 
	}
	
	/// <summary>
	/// Use this instead of the normal Update
	/// </summary>
	protected virtual void OnUpdate () {
	}

	/// <summary>
	/// Empty by default; EffectStun overrides it to add to its remaining duration.
	/// </summary>
	protected virtual void StackMe( AtkEffects effect) {
		
	}
	#endregion

	/// <summary>
	/// Returns false only for null input or a dead target. It returns true even when the kind is
	/// unknown or Init ends the new effect at once on full resistance.
	/// </summary>
	public static bool ApplyEffect(AtkEffects effect, LivingObjectController loc, Vector3 direction) {
		
		if (loc == null || effect == null) {
			Debug.LogError("effect or target is null " + effect + " " + loc);
			return false;
		}
		if (!loc.IsAlive()) {
			Debug.Log("Effect target is dead " + loc.name);
			return false;
		}
		GameObject go = loc.gameObject;

		// First, figure out what effects are already on the target.
		CullEffectsTo(effect.effect, go, 0);
		BaseEffect be = null;

		// AddComponent defers Start, which lets InitEffect below run before OnStart.
		switch (effect.effect ) {
		case AtkEffects.EFFECT.ATKDOWN:
			be = go.AddComponent<EffectAtkBreak>(); break;
		case AtkEffects.EFFECT.BURN:
			be = go.AddComponent<EffectBurn>(); break;
		case AtkEffects.EFFECT.BLEED:
			be = go.AddComponent<EffectBleed>(); break;
		case AtkEffects.EFFECT.POISON:
			be = go.AddComponent<EffectPoison>(); break;
		case AtkEffects.EFFECT.STUN:
			be = go.AddComponent<EffectStun>(); break;
		case AtkEffects.EFFECT.KNOCKBACK:
			be = go.AddComponent<EffectKnockBack>(); break;
		case AtkEffects.EFFECT.FREEZE:
			be = go.AddComponent<EffectFreeze>(); break;
		case AtkEffects.EFFECT.SLOW:
			be = go.AddComponent<EffectSlow>(); break;
		case AtkEffects.EFFECT.VULNERABLE:
			be = go.AddComponent<EffectVulnerable>(); break;
		case AtkEffects.EFFECT.WEAKENLIFE:
			be = go.AddComponent<EffectWeakenLife>(); break;
		case AtkEffects.EFFECT.ATKUP:  // buffs
			be = go.AddComponent<EffectAtkUp>(); break;
		case AtkEffects.EFFECT.HEAL:
			be = go.AddComponent<EffectHeal>(); break;
		case AtkEffects.EFFECT.REGEN:
			be = go.AddComponent<EffectRegen>(); break;
		case AtkEffects.EFFECT.SPEEDUP:
			be = go.AddComponent<EffectSpeedUp>(); break;
		case AtkEffects.EFFECT.VANISH:
			be = go.AddComponent<EffectVanish>(); break;

		// No component is added, yet the method still returns true.
		default:
			Debug.LogError("Cannot find effect for " + effect.effect);
			break;
		}

		if (be != null) {
			be.InitEffect(effect, direction);
		}
		
		return true;
	}
	
	/// <summary>
	/// This limits the number of DAMAGING effects
	/// to a certain number
	/// </summary>
	public static void CullEffectsTo(AtkEffects.EFFECT eft, GameObject go, int num) {
		
		// Only the listed damaging kinds have a lookup; for any other kind, components stays null
		// and nothing ends.
		Component[] components = null;
		
		switch (eft) {
		case AtkEffects.EFFECT.BURN:
			components = go.GetComponents<EffectBurn>(); break;
		case AtkEffects.EFFECT.BLEED:
			components = go.GetComponents<EffectBleed>(); break;
		case AtkEffects.EFFECT.FREEZE:
			components = go.GetComponents<EffectFreeze>(); break;
		case AtkEffects.EFFECT.POISON:
			components = go.GetComponents<EffectPoison>(); break;
		case AtkEffects.EFFECT.SLOW:
			components = go.GetComponents<EffectSlow>(); break;
		case AtkEffects.EFFECT.STUN:
			components = go.GetComponents<EffectStun>(); break;
		case AtkEffects.EFFECT.KNOCKBACK:
			components = go.GetComponents<EffectKnockBack>(); break;
		case AtkEffects.EFFECT.VULNERABLE:
			components = go.GetComponents<EffectVulnerable>(); break;
		case AtkEffects.EFFECT.WEAKENLIFE:
			components = go.GetComponents<EffectWeakenLife>(); break;
		case AtkEffects.EFFECT.ATKDOWN:
			components = go.GetComponents<EffectAtkBreak>(); break;
		}

		if (components == null || components.Length <= num) {
			return;
		}
		// num arrives as the count to keep and becomes the count to remove. For example, burns
		// with 2, 5 and 1 s left and num 1 give 2 to remove: the 1 s burn ends, then the 2 s burn,
		// leaving the 5 s one.
		num = components.Length - num;

		BaseEffect be = null;
		BaseEffect beMin = null;
		while (num > 0) {
			beMin = null;
			foreach (Component com in components) {
				be = com as BaseEffect;
				// GetComponents still returns components whose Destroy is pending, so effects
				// already ending are skipped here.
				if (be == null || be.markForDeath) {
					continue;
				}
				// The strict comparison keeps the first one found among equal durations.
				if (beMin == null || beMin.duration > be.duration) {
					beMin = be;
				}
			}
			// All remaining components are already ending, which can happen when Length counted
			// marked ones; the loop stops instead of spinning.
			if (beMin == null) {
				break;
			}
			beMin.EndMe();
			num--;
		}
	}

	/// <summary>
	/// Determines the effective val of a particular resistance array
	/// </summary>
	public static float GetEffectiveVal( Resistance[] res, AtkEffects.EFFECT eft) {
		// Multiplies by (1 - value) for each matching entry, so resistances stack
		// multiplicatively: 0.5 and 0.2 give 0.5 × 0.8 = 0.4. A null array or no match gives 1,
		// and a value of 1 gives 0.
		float val = 1;
		if (res != null) {
			foreach (Resistance resist in res) {
				if (resist.effect == eft) {
					val *= (1f - resist.value);
				}
			}
		}
		return val;
	}
	
	/// <summary>
	/// When building the effect we want to check
	/// if the entitiy has a resistance
	/// </summary>
	public static float GetEffectiveVal(BaseEffect be) {
		// Valid only after InitEffect has assigned effectData. A missing controller gives 1, the
		// full effect, and logs an error. A crystal gives 0, which the Init callers treat as fully
		// resisted. Otherwise the stats' resistances decide, or 1 if there are no stats.
		float val = 1;
		LivingObjectController loc = be.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("NO LOC?? " + be.name);
			return val;
		}
		if (be.gameObject.GetComponent<CrystalController>() != null) {
			//crystals are unaffacted
			return 0;
		}
		Resistance[] res = null;
		
		GenericStats genStats = loc.GetStats();
		if (genStats != null) {
			res = genStats.resistances;
		}

		return GetEffectiveVal(res,be.effectData.effect);	
	}
}

#region Buff/Debuff effects


/// <summary>
/// Raises attack: OnStart multiplies statMods.atk by 1 + frac and OnEnd divides by the same factor,
/// so stacked copies can end in any order. For example, 0.25 gives ×1.25 and the text "ATK +25%".
/// Resistances are not applied.
/// </summary>
public class EffectAtkUp : BaseEffect {
	//value of the fraction increased
	public float frac;
	protected LivingObjectController loc;
	
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectSpeedUp HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		frac = effect.value;
		duration = effect.duration;		
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectSpeedUp HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
	
		loc.statMods.atk *= 1 + frac;

		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "ATK +"
					+ Mathf.RoundToInt(frac*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.statMods.atk /= 1 + frac;
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion

}


/// <summary>
/// Heals once: OnStart heals ceil(value), so 12.3 heals 13. Duration only sets how long the
/// component lives afterwards. Start runs before the first Update, so the heal lands even with zero
/// duration.
/// </summary>
public class EffectHeal : BaseEffect {
	public int value;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectHeal HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		value = Mathf.CeilToInt(effect.value);
		duration = effect.duration;		
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectHeal HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		
		loc.Heal(value);
		
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, Mathf.RoundToInt(value).ToString(), effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
	}

	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion
}


/// <summary>
/// Heals ceil(value) every second. Setting tickTime in Init makes InitEffect add the tick step, and
/// the first heal comes on the first frame.
/// </summary>
public class EffectRegen : BaseEffect {
	public int value;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectRegen HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		value = Mathf.CeilToInt(effect.value);
		duration = effect.duration;		
		this.tickTime = 1;
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectRegen HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
	}
	
	protected override void OnEnd() {
	}
	
	protected override void OnTick () { 
		loc.Heal(value);
	
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, Mathf.RoundToInt(value).ToString(), effectData.textColor);
		}
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// Cuts damage taken: dmgReceived is multiplied by 1 - frac in OnStart and divided by it in OnEnd.
/// For example, frac 0.3 gives ×0.7 and the text "DMG RESIST +30%".
/// </summary>
public class EffectShield : BaseEffect {
	//value of the fraction decreased
	public float frac;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectShield HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		frac = effect.value;
		duration = effect.duration;		
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectShield HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
	
		loc.statMods.dmgReceived *= 1 - frac;

		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "DMG RESIST +"
					+ Mathf.RoundToInt(frac*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.statMods.dmgReceived /= 1 - frac;
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// Multiplies movespeed by 1 + frac and divides it back on end. For example, 0.5 gives ×1.5 and the
/// text "SPD +50%".
/// </summary>
public class EffectSpeedUp : BaseEffect {
	//value of the fraction increased
	public float frac;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectSpeedUp HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		frac = effect.value;
		duration = effect.duration;		
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectSpeedUp HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
	
		loc.statMods.movespeed *= 1 + frac;

		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "SPD +"
					+ Mathf.RoundToInt(frac*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.statMods.movespeed /= (1 + frac);
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion

}

/// <summary>
/// Turns off tower targeting at OnStart, forces it off again each frame in OnUpdate, and turns it
/// back on in OnEnd.
/// </summary>
public class EffectVanish : BaseEffect {
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("Vanish HAS NO LOC?? " + this.name);
			EndMe();
			return;
		} 
		duration = effect.duration;		
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("Vanish HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		loc.canTowerTarget = false;
	}
	
	protected override void OnEnd() {
		loc.canTowerTarget = true;
	}
	
	protected override void OnTick () { 
	}
	
	protected override void OnUpdate () {
		// This is set again every frame so that any other code turning targeting back on during
		// the effect is overridden; not after OnEnd has turned it back on.
		if (!markForDeath) {
			loc.canTowerTarget = false;
		}
	}
	#endregion
}

#endregion

#region Damaging Effects

/// <summary>
/// Applying this effect lowers the target's attack
/// until it expires.
/// </summary>
public class EffectAtkBreak : BaseEffect {
	/// <summary>
	/// Resistance scales strength, not duration. For example, value 0.4 at effective value 0.5
	/// gives 0.2, so atk becomes ×0.8 and the text reads "ATK -20%".
	/// </summary>
	public float atkFrac;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectAtkBreak HAS NO loc?? " + this.name);
			EndMe();
			return;
		}
		float val = BaseEffect.GetEffectiveVal(this);
		// Zero means fully resisted or a crystal. The effect ends before Start, so neither OnStart
		// nor OnEnd runs.
		if (val == 0) {
			EndMe();
			return;
		}
		atkFrac = effect.value * val;
		duration = effect.duration;	
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectAtkBreak HAS NO loc?? " + this.name);
			EndMe();
			return;
		}
		loc.statMods.atk *= 1 - atkFrac;
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "ATK -"
					+ Mathf.RoundToInt(atkFrac*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.statMods.atk /= 1 - atkFrac;
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// Applying this effect makes the target bleed
/// </summary>
public class EffectBleed : BaseEffect {
	public int damage;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		
		if (loc == null) {
			Debug.LogError("BLEED HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}

		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		// Resistance shortens the bleed rather than weakening it: duration 6 at 0.5 lasts 3 s, and
		// each second deals ceil(value) physical damage.
		duration = effect.duration * val;
		damage = Mathf.CeilToInt(effect.value);
		// Set after the resistance check, so an effect ended above still has tickTime 0 and EndMe
		// fires no catch-up ticks.
		this.tickTime = 1;
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("BLEED HAS NO LOC?? " + this.name);
			EndMe();
		}
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "BLEED", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
	}
	
	protected override void OnTick () { 
		loc.Damage(damage,Vector3.zero,null,Attack.ATKTYPE.PHYSICAL);
	}
	protected override void OnUpdate () {
	}
	#endregion
}


/// <summary>
/// Applying this effect makes the target burn.
/// </summary>
public class EffectBurn : BaseEffect {
	public int damage;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		
		if (loc == null) {
			Debug.LogError("BURN HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}

		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}

		// Resistance shortens the burn; each second deals ceil(value) magic damage.
		duration = effect.duration * val;
		damage = Mathf.CeilToInt(effect.value);
		this.tickTime = 1;
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("BURN HAS NO LOC?? " + this.name);
			EndMe();
		}
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "BURN", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
	}
	
	protected override void OnTick () { 
		loc.Damage(damage,Vector3.zero,null,Attack.ATKTYPE.MAGIC);
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// Applying this effect slows the target until
/// it expires.
/// </summary>
public class EffectFreeze : BaseEffect {
	public float slowFract;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();

		if (loc == null) {
			Debug.LogError("FREEZE HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		// Resistance only shortens the effect; the slow amount stays at value. Freeze and slow are
		// culled separately, so one of each can multiply movespeed together.
		slowFract = effect.value;
		duration = effect.duration * val;

	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("FREEZE HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		loc.statMods.movespeed *= (1 - slowFract);
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "SPD -"
					+ Mathf.RoundToInt(slowFract*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		Debug.Log("End freeze");
		loc.statMods.movespeed /= (1 - slowFract);
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// KnockBack pushes the target back at a constant
/// velocity until it expires.
/// </summary>
public class EffectKnockBack : BaseEffect {
	protected LivingObjectController loc;
	// Velocity the target is pushed with
	protected Vector3 kbVel = Vector3.zero;
	#region Custom Effect Impletation
	
	/// <summary>
	/// Overrides the two-argument Init because it needs direction.
	/// </summary>
	protected override void Init(AtkEffects effect, Vector3 direction ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("KB HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		// Uses <= 0, so a negative effective value also ends this effect.
		if (val <= 0) {
			EndMe();
			return;
		}
		
		duration = effect.duration * val;
		// Resistance scales both duration and speed. For example, direction (2,0,0), val 0.5 and
		// value 10 give a velocity of (-5,0,0).
		kbVel = -direction.normalized * val * effect.value;
	}
	
	protected override void OnUpdate () { 
		// Moves in world space each frame. There is no OnStart or OnEnd, so nothing needs undoing.
		this.transform.Translate(kbVel * Time.deltaTime,Space.World);
	}

	#endregion
}

/// <summary>
/// Applying this effect makes the target poisoned.
/// </summary>
public class EffectPoison : BaseEffect {
	public int damage;
	protected LivingObjectController loc;
	protected Renderer[] renderers;
	protected Color[] rendColors;

	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("POISON HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		duration = effect.duration;
		// Resistance lowers damage per tick, not duration: value 5 at 0.5 gives 2.5, which rounds
		// up to 3 per second.
		damage = Mathf.CeilToInt(effect.value * val);
		this.tickTime = 1;
		
		// In Unity, reading .material gives each renderer its own material instance. Colors are
		// saved before any tint; a started earlier poison, culled first in ApplyEffect, has
		// already restored them.
		renderers = GetComponentsInChildren<Renderer>();
		// Store colors
		rendColors = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; i++) {
			if (renderers[i].material.HasProperty("_Color")) {
				rendColors[i] = renderers[i].material.color;
			}
		}
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("POISON HAS NO LOC?? " + this.name);
			EndMe();
		}
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "POISON", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {

		// Restores the colors saved in Init. Renderers without _Color were skipped when saving,
		// and they are skipped here too.
		for (int i = 0; i < renderers.Length; i++) {
			if (renderers[i] != null && renderers[i].material.HasProperty("_Color")) {
				renderers[i].material.color = rendColors[i];
			}
		}
	}
	
	protected override void OnTick () { 
		loc.Damage(damage,Vector3.zero,null);
		// Tints green on every tick; the tint stays until OnEnd.
		for( int i = 0; i < renderers.Length; i++) {
			if (renderers[i] != null && renderers[i].material.HasProperty("_Color")) {
				renderers[i].material.color = Color.green;
			}
		}
	}
	protected override void OnUpdate () {
	}

	#endregion
}

/// <summary>
/// Applying this effect slows the target
/// </summary>
public class EffectSlow : BaseEffect {
	public float slowFract;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("SLOW HAS NO loc?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		// Resistance scales strength, not duration. For example, value 0.4 at 0.5 gives movespeed
		// ×0.8 and the text "SPD -20%".
		slowFract = effect.value * val;
		duration = effect.duration;		
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("SLOW HAS NO loc?? " + this.name);
			EndMe();
			return;
		}
		loc.statMods.movespeed *= (1 - slowFract);
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "SPD -"
					+ Mathf.RoundToInt(slowFract*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.statMods.movespeed /= (1 - slowFract);
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// Applying this effect stuns the target
/// </summary>
public class EffectStun : BaseEffect {
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("STUN HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		// Resistance shortens the stun.
		duration = effect.duration * val;
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("STUN HAS NO LOC?? " + this.name);
			EndMe();
		}
		// A new stun culls the old one first, and its OnEnd clears the stun; this OnStart then
		// sets it again.
		loc.SetIsStunned(true);
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "STUNNED", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.SetIsStunned(false);
	}
	
	protected override void StackMe( AtkEffects effect) {
		float val = BaseEffect.GetEffectiveVal(this);
		// Adds the resisted duration to the time left instead of replacing it.
		duration += effect.duration * val;
	}
	#endregion
}

/// <summary>
/// Applying this effect vulnerables the target. 
/// </summary>
public class EffectVulnerable : BaseEffect {
	public float vulFrac;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectVulnerable HAS NO loc?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		// For example, value 0.5 at effective value 1 gives dmgReceived ×1.5 and the text "DMG
		// RECEIVED +50%".
		vulFrac = effect.value * val;
		duration = effect.duration;	
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectVulnerable HAS NO loc?? " + this.name);
			EndMe();
			return;
		}
		loc.statMods.dmgReceived *= 1 + vulFrac;
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "DMG RECEIVED +"
					+ Mathf.RoundToInt(vulFrac*100) +  "%", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
		loc.statMods.dmgReceived /= 1 + vulFrac;
	}
	
	protected override void OnTick () { 
	}
	protected override void OnUpdate () {
	}
	#endregion
}

/// <summary>
/// Applying this effect damages the target each tick by
/// a fraction of its current health
/// </summary>
public class EffectWeakenLife : BaseEffect {
	// Percent Life weakened
	public float fracDamage;
	protected LivingObjectController loc;
	#region Custom Effect Impletation
	protected override void Init(AtkEffects effect ) {
		loc = this.gameObject.GetComponent<LivingObjectController>();
		if (loc == null) {
			Debug.LogError("EffectWeakenLife HAS NO LOC?? " + this.name);
			EndMe();
			return;
		}
		
		float val = BaseEffect.GetEffectiveVal(this);
		if (val == 0) {
			EndMe();
			return;
		}
		
		duration = effect.duration;
		fracDamage = effect.value * val;
		this.tickTime = 1;
	}
	
	protected override void OnStart () { 
		if (loc == null) {
			Debug.LogError("EffectWeakenLife HAS NO LOC?? " + this.name);
			EndMe();
		}
		if (effectData.showText) {
			InGameUIController.ShowHUDText(this.transform, "WEAKEN LIFE", effectData.textColor);
		}
	}
	
	protected override void OnEnd() {
	}
	
	protected override void OnTick () { 
		// We damage the player whatever their health is
		int localDamage = Mathf.CeilToInt(loc.GetCurrentHp() * fracDamage);
		loc.Damage(localDamage,Vector3.zero,null);
	}
	protected override void OnUpdate () {
	}
	#endregion
}
#endregion
