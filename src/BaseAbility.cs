/*
 * Runs one enemy ability: at Start the trigger setting decides whether the check runs every frame
 * from Update or only when OnDamage is called. A check passes once the cooldown has run out and,
 * for the HP triggers, the owner's health fraction is on the right side of threshold. It then
 * picks a target, stores it in bufferTarget and hands DoAbility and castEffect to the owner's
 * EnemyController through CastMeNext. DoAbility applies the effect to the stored target and
 * restarts the cooldown.
 */
using UnityEngine;

public class BaseAbility : MonoBehaviour {
    public enum TRIGGER {
        HPABOVE,
        HPBELOW,
        COOLDOWN,
        ATTACKED
    }

    public enum TARGET {
        SELF,
        MOB_NEAREST,
        MOB_HPLO,
        MOB_HPHI,
        PLAYER
    }

    /// <summary>
    /// cooldown is in seconds of scaled time; threshold is compared against the owner's HPFrac and
    /// matters only for the HP triggers.
    /// </summary>
    public float cooldown;
    public float threshold;

    public string abilityName = string.Empty;
    public TRIGGER trigger = TRIGGER.COOLDOWN;
    public TARGET target;
    public float range;

    public AtkEffects effect;
    public GameObject castEffect;

    private float cdTimer;

    private LivingObjectController owner;
    private EnemyController ownerEC;

    /// <summary>
    /// Target chosen by the last passing check; DoAbility reads it, so a check must set it before
    /// DoAbility runs.
    /// </summary>
    private LivingObjectController bufferTarget;

    private GlobalConst.DelegateVoid updateDelegate;
    private GlobalConst.DelegateVoid onDamageDelegate;

    public void DoAbility() {
        effect.SetName(abilityName);

        // The direction passed is the vector from this caster to the target, which is zero length
        // when the target is the owner itself.
        BaseEffect.ApplyEffect(effect, bufferTarget, bufferTarget.transform.position - transform.position);

        // Restarting the cooldown here, not at queue time, means checks keep passing until
        // DoAbility actually runs.
        cdTimer = cooldown;

        bufferTarget = null;
    }

    public void OnDamage() {
        if(onDamageDelegate != null) {
            onDamageDelegate();
        }
    }

    // Use this for initialization
    void Start () {
        owner = GetComponent<LivingObjectController>();
        ownerEC = GetComponent<EnemyController>();

        // Starting full means the first cast waits one whole cooldown after spawning.
        cdTimer = cooldown;

        // The hook is chosen only once, so changing trigger after Start has no effect.
        switch(trigger) {
        case TRIGGER.ATTACKED:
            onDamageDelegate = CheckTriggerCD;
            break;

        case TRIGGER.COOLDOWN:
            updateDelegate = CheckTriggerCD;
            break;

        case TRIGGER.HPABOVE:
        case TRIGGER.HPBELOW:
            updateDelegate = CheckTriggerHPThreshold;
            break;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Counting stops at or below zero, so the timer never drifts far negative while the
        // ability waits to fire.
        if (cdTimer > 0f) {
            cdTimer -= Time.deltaTime;
        }

        if(updateDelegate != null) {
            updateDelegate();
        }
    }

    private void CheckTriggerCD() {
        if(cdTimer > 0f)
            return;

        LivingObjectController lOC = GetTarget();
        if(lOC == null)
            return;

        bufferTarget = lOC;

        ownerEC.CastMeNext(DoAbility, castEffect);
    }

    private void CheckTriggerHPThreshold() {
        if (cdTimer > 0f)
            return;

        // Example: with threshold 0.3, HPBELOW passes at HPFrac 0.25 or 0.3 and HPABOVE passes at
        // 0.3 or 0.8; both are inclusive at the threshold.
        switch(trigger) {
        case TRIGGER.HPABOVE:
            if(owner.HPFrac() < threshold)
                return;
            break;

        case TRIGGER.HPBELOW:
            if (owner.HPFrac() > threshold)
                return;
            break;
            
        default:
            return;
        }

        LivingObjectController lOC = GetTarget();
        if (lOC == null)
            return;

        bufferTarget = lOC;

        ownerEC.CastMeNext(DoAbility, castEffect);
    }

    private LivingObjectController GetTarget() {
        LivingObjectController ret = null;

        switch(target) {
        case TARGET.SELF:
            ret = owner;
            break;

        case TARGET.MOB_NEAREST:
        case TARGET.MOB_HPLO:
        case TARGET.MOB_HPHI:
            ret = GetMob(target);
            break;

        case TARGET.PLAYER:
            ret = PlayerController.playerController.GetComponent<LivingObjectController>();
            break;

        default:
            ret = owner;
            break;
        }

        return ret;
    }

    /// <summary>
    /// Scans EnemyController.enemyList for living enemies other than the owner within range,
    /// keeping the best match for the chosen mode.
    /// </summary>
    private LivingObjectController GetMob(TARGET target = TARGET.MOB_NEAREST) {
        LivingObjectController ret = null;

        foreach(EnemyController eC in EnemyController.enemyList) {
            if(eC == ownerEC)
                continue;

            float dist = Vector3.Distance(transform.position, eC.transform.position);
            if(dist <= range) {
                LivingObjectController lOC = eC.gameObject.GetComponent<LivingObjectController>();
                if(!lOC.IsAlive())
                    continue;

                // The first qualifying enemy seeds the result; a later one replaces it only when
                // strictly better, so ties keep the earlier enemy in the list.
                if(ret == null) {
                    ret = lOC;
                } else {
                    switch(target) {
                    case TARGET.MOB_NEAREST:
                        if(dist < Vector3.Distance(transform.position, ret.transform.position)) {
                            ret = lOC;
                        }
                        break;

                    case TARGET.MOB_HPHI:
                        if(ret.HPFrac() < lOC.HPFrac()) {
                            ret = lOC;
                        }
                        break;

                    case TARGET.MOB_HPLO:
                        if (ret.HPFrac() > lOC.HPFrac()) {
                            ret = lOC;
                        }
                        break;
                    }
                }
            }
        }

        // When no enemy qualifies, the ability falls back to its own owner, so GetTarget never
        // returns null for the mob modes.
        if(ret == null)
            ret = owner;

        return ret;
    }
}
