/*
 * Keeps one static crystal instance that the rest of the game queries through static getters,
 * which return neutral defaults when no crystal exists. Its death ends the game as a loss. In exit
 * mode it is made invulnerable, and each frame it kills every enemy without a waypoint that comes
 * within exitModeRange, pinging the crystal's LivingObjectController once for each enemy. At Start
 * the maximum HP is scaled by the crystal_hp skill value.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrystalController : MonoBehaviour {
    public enum CRYSTALTYPE {
        NORMAL = 0,
        /// <summary>
        /// CONVERTING shares the value 0 with NORMAL, so a converting crystal compares equal to
        /// NORMAL everywhere below.
        /// </summary>
        CONVERTING = 0,
        EXITMODE = 1
    }
    
	private static CrystalController crystalController;

    public CRYSTALTYPE crystalType;

    public float normalModeRange = 0.05f;
    public float exitModeRange = 0.05f;

    public GameObject exitModeParticle;

    private List<int> exitModeMobIds;

    private LivingObjectController loController;

    private delegate void UpdateDelegate();

    private UpdateDelegate updateDelegate;

    public static float GetNormalModeRange() {
        if(crystalController == null)
            return 0f;

        return crystalController.normalModeRange;
    }

    public static float GetExitModeRange() {
        if(crystalController == null)
            return 0f;

        return crystalController.exitModeRange;
    }

    public static float GetCrystalLifeFraction() {
        if(crystalController == null)
            return 0f;

        return crystalController.loController.HPFrac();
    }

    public static int GetMaxHP() {
        if (crystalController == null)
            return 0;

        return crystalController.loController.GetMaxHp();
    }

    public static int GetCurrHP() {
        if (crystalController == null)
            return 0;

        return crystalController.loController.GetCurrentHp();
    }

    public static void RecoverHP(int val) {
        if (crystalController == null)
            return;

        crystalController.loController.AddHp(val);
    }

    //Score Mod
    public static float GetCrystalScoreMod(bool win) {
        // On a win the global constant for the current type is multiplied by that type's range; on
        // a loss the plain loss constant is returned. With no crystal, or any other type value,
        // the result is 1.
        if(crystalController == null)
            return 1f;

        if(win) {
            if(crystalController.crystalType == CRYSTALTYPE.NORMAL) {
                return GlobalConst.winCrystalMod*GetNormalModeRange();
            } else if(crystalController.crystalType == CRYSTALTYPE.EXITMODE) {
                return GlobalConst.winCrystalExitMod*GetExitModeRange();
            }
        } else {
            if (crystalController.crystalType == CRYSTALTYPE.NORMAL) {
                return GlobalConst.loseCrystalMod;
            } else if (crystalController.crystalType == CRYSTALTYPE.EXITMODE) {
                return GlobalConst.loseCrystalExitMod;
            }
        }

        return 1f;
    }

    public static LivingObjectController GetCrystalLOC() {
        if(crystalController == null)
            return null;

        return crystalController.GetComponent<LivingObjectController>();
    }

    public static Vector3 GetCrystalPosition() {
        if(crystalController == null)
            return Vector3.zero;

        return crystalController.transform.position;
    }

    public static CRYSTALTYPE GetCrystalType() {
        if(crystalController == null)
            return CRYSTALTYPE.NORMAL;

        return crystalController.crystalType;
    }

    public void OnDamage(bool fromPlayer) {
    }

    /// <summary>
    /// GameController.OnLose ignores calls once the state has left READY, so a crystal death after
    /// a win changes nothing.
    /// </summary>
    protected void OnDeath(bool playerKill = false) {
        GameController.OnLose();
    }

    protected void OnDoneDeath() {
        
    }
    
    /// <summary>
    /// The instance is published in Awake so that other objects' Start methods can already query
    /// it.
    /// </summary>
    protected void Awake() {
        crystalController = this;
        updateDelegate = null;

        loController = crystalController.GetComponent<LivingObjectController>();
    }
    
	protected void OnDestroy() {
		crystalController = null;
	}

    // Use this for initialization
    void Start () {
        if(crystalType == CRYSTALTYPE.EXITMODE) {
            if(loController != null) {
                // An exit-mode crystal cannot be damaged; its role is to absorb arriving enemies.
                loController.SetInvulnerable(true);
            }

            exitModeMobIds = new List<int>();

            updateDelegate = UpdateExitMode;
        }

        // The skill value defaults to 1; for example, a max HP of 50 with a value of 1.25 becomes
        // 62.5, which is rounded up to 63.
        float hp_mod = SkillProgression.GetSkillVal("crystal_hp", 1f);

        loController.SetHpMaxHp(Mathf.CeilToInt(loController.GetMaxHp() * hp_mod));
    }
    
    // Update is called once per frame
    void Update () {
        if(updateDelegate != null) {
            updateDelegate();
        }
    }

    /// <summary>
    /// Only runs in exit mode, where Start assigns it as the per-frame update.
    /// </summary>
    protected void UpdateExitMode() {
        List<EnemyController> l = EnemyController.enemyList;
        if (l == null)
            return;

        foreach(EnemyController eC in l) {
            // Enemies that still have a waypoint are ignored, so only mobs that have finished
            // their path can exit.
            if(eC.HasWaypoint())
                continue;

            // Instance IDs are recorded so an enemy that stays in range on later frames is counted
            // and pinged only once.
            if(Vector3.Distance(eC.transform.position, transform.position) <= exitModeRange &&
                !exitModeMobIds.Contains(eC.gameObject.GetInstanceID())) {

                loController.PingExitForCrystal();

                exitModeMobIds.Add(eC.gameObject.GetInstanceID());

                var lOC = eC.GetLOC();

                // The particle spawns at the enemy's centre when it has a LivingObjectController,
                // otherwise at its transform position.
                if (exitModeParticle != null) {
                    if(lOC != null) {
                        ParticleManager.SpawnParticle(exitModeParticle, lOC.GetCenterPos());
                    } else {
                        ParticleManager.SpawnParticle(exitModeParticle, eC.transform.position);
                    }
                }

                //kill npc
                if (lOC != null && lOC.IsAlive()) {
                    lOC.Die(false, true);
                }
            }
        }
    }
}
