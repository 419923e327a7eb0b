/*
 * Drives a NavMesh enemy through a state machine. updateDelegate holds the current per-frame state
 * method, and currState records which state last ran its entry step. Each Update runs that
 * delegate unless the enemy is stunned. Every state method ends in StateCheck, which picks the
 * next delegate from behaviour, distances to the crystal or player, animation flags and any
 * pending cast. Start builds the animator's action table from enemyattacks and begins with
 * UpdateAssaultCrystal. Instances join the static enemyList in Awake and leave it in OnDestroy;
 * GetNearestEnemy and GetEnemyNum read that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : CreatureController
{
    /// <summary>
    /// Shared registry of instances, created lazily by Awake or GetEnemyNum. Entries are removed
    /// only in OnDestroy, so dead enemies waiting to be destroyed stay listed.
    /// </summary>
    public static List<EnemyController> enemyList;

    [System.Serializable]
    public class Drop
    {
        public PickupController.TYPE type;
        public int min;
        public int max;
        /// <summary>
        /// Percent chance compared in OnDeath against an integer roll of 0 to 99, so 25 drops one
        /// time in four and 100 or more always drops.
        /// </summary>
        public float chance;
        /// <summary>
        /// When set, OnDeath spawns this prefab instead, and type, min and max are not used.
        /// </summary>
        public GameObject pickupPrefab;
    }

    [System.Serializable]
    public class Attacks
    {
        public string animation;
        public string hitSound = "default";
        public int damage;
        public Attack.ATKTYPE atkType;
        public AtkEffects[] effects;
        public GameObject projectile;

        public bool crunchyTime = false;
        public float legacyHitStart;
        public float legacyHitEnd;
        public MyAction.ParticleAttach[] particleAttach;
        public string legacySoundId = string.Empty;
        public float legacySoundStart;
        /// <summary>
        /// Seconds copied into timer when RotateAndAttack uses this attack. Update counts timer
        /// down, and the attack is eligible again once it is zero or below.
        /// </summary>
        public float cooldown;
        protected float m_timer;
        public float timer
        {
            get { return m_timer; }
            set { m_timer = value; }
        }
    }

    [System.Serializable]
    public enum BEHAVIOUR
    {
        HOSTILE,    // Always chase Player or crystal.
        STANDARD,   // Player or crystal depending on who damage or to crystal
        IGNOREPLAYER,   // Other enemies will ignore Player
        IGNORECRYSTAL   // Other enemies will ignore crystal target
    }

    public enum ENEMYSTATE
    {
        READY,
        ASSAULTCRYSTAL,
        CHASEPLAYER,
        ATKTARGET,
        KITETARGET,
        CASTING
    }

    public Drop[] drops;
    public GenericStats stats;
    public Attacks[] enemyattacks;

    public BEHAVIOUR behaviour;
    /// <summary>
    /// Straight-line distance at which a crystal assault turns into a player chase, and beyond
    /// which chasing or attacking gives up.
    /// </summary>
    public float aggroRange = 2;
    /// <summary>
    /// Largest angle in degrees between the flattened facing and the direction to the target at
    /// which an attack may fire.
    /// </summary>
    public float atkAngle = 10;
    /// <summary>
    /// Zero disables kiting. Otherwise, an attack target closer than this makes the enemy back away
    /// until it is this far off.
    /// </summary>
    public float kiteRange = 0;

    // For ranged enemties when shooting
    public SphereCollider atkRange;
    /// <summary>
    /// Radians per second, derived in Start from the agent's angular speed.
    /// </summary>
    protected float rotateSpeed = 1f;
    public GameObject muzzle;

    protected NavMeshAgent navMeshAgent;
    protected LivingObjectController target;
    private LOAnimationController animController;
    private LivingObjectController loController;
    public ENEMYSTATE currState;

    /// <summary>
    /// Current state method, run once per Update. OnDeath sets it to null, which halts all state
    /// logic.
    /// </summary>
    protected GlobalConst.DelegateVoid updateDelegate;

    protected Waypoint currWaypoint;

    /// <summary>
    /// Last multiplier applied to the agent speed, so Update rescales the speed only when the
    /// multiplier changes.
    /// </summary>
    protected float currMoveMod = 1f;

    /// <summary>
    /// Returns game object of nearest enemy in range, returns null if not found
    /// </summary>
    /// <param name="from"></param>
    /// <param name="maxRange"></param>
    /// <returns></returns>
    public static GameObject GetNearestEnemy(Vector3 from, float maxRange = 9999f)
    {
        if (enemyList == null || enemyList.Count == 0)
            return null;

        GameObject nearestEnemy = null;
        // A negative value marks that no candidate has been accepted yet. maxRange is a strict
        // upper bound, and on equal distances the earlier list entry wins.
        float shortestDist = -1f;
        float testDist = 0;
        foreach (EnemyController e in enemyList)
        {
            // Skips destroyed entries and dead enemies that are still listed.
            if (e == null || e.transform == null || !e.loController.IsAlive())
                continue;
            testDist = Vector3.Distance(from, e.transform.position);
            if (testDist < maxRange)
            {
                if (shortestDist < 0 || testDist < shortestDist)
                {
                    nearestEnemy = e.gameObject;
                    shortestDist = testDist;
                }
            }
        }

        return nearestEnemy;
    }

    /// <summary>
    /// Returns the number of enemies remaining
    /// </summary>
    /// <returns></returns>
    public static int GetEnemyNum()
    {
        // Because the list is created here, later Awake calls add to this same instance.
        if (enemyList == null)
        {
            Debug.LogWarning("No enemylist found");
            enemyList = new List<EnemyController>();
            return 0;
        }
        else
        {
            return enemyList.Count;
        }
    }

    /// <summary>
    /// Queues a cast delegate and an optional effect prefab. StateCheck switches to
    /// UpdateCastAbility once the animator next allows an attack. A request that arrives while
    /// already casting is dropped, but the agent is resumed either way.
    /// </summary>
    public void CastMeNext ( GlobalConst.DelegateVoid castDelegate, GameObject castEffect )
    {
        // Cast right after finishing the current action
        if (currState != ENEMYSTATE.CASTING)
        {
            castMe = castDelegate;
            this.castEffect = castEffect;
        }

        navMeshAgent.Resume();  // For some reason, it stops in the middle to read destination.
    }

    public void SetWaypoint(Waypoint wp)
    {
        currWaypoint = wp;
    }

    public bool HasWaypoint()
    {
        return currWaypoint != null;
    }

    /// <summary>
    /// actMoveSpd is an extra forward push applied through navMeshAgent.Move in every Update.
    /// StateCheck resets it to zero whenever the animator allows movement.
    /// </summary>
    public override void SetActMoveSpeed(float val)
    {
        actMoveSpd = val;
    }

    public override float GetActMoveSpeed()
    {
        return actMoveSpd;
    }

    /// <summary>
    /// A STANDARD enemy hit by the player drops the crystal for the player, whether it was walking
    /// to the crystal or already attacking it. The switch takes effect next frame, when
    /// UpdateChasePlayer runs its entry step.
    /// </summary>
    public void OnDamage(bool fromPlayer)
    {
        if (fromPlayer && behaviour == BEHAVIOUR.STANDARD)
        {
            // Damaged by player, change to target player instead
            if (currState == ENEMYSTATE.ASSAULTCRYSTAL)
                updateDelegate = UpdateChasePlayer;
            if (currState == ENEMYSTATE.ATKTARGET && target == CrystalController.GetCrystalLOC())
                updateDelegate = UpdateChasePlayer;
        }
        if (fromPlayer && currState == ENEMYSTATE.KITETARGET)
        {
            // Refresh kite destination
            Vector3 newDest = (transform.position - target.transform.position).normalized * kiteRange + transform.position;
            // Points kiteRange away from the current position, directly opposite the target. With
            // the enemy at the origin, the target at (2,0,0) and kiteRange 5, this gives (-5,0,0).
            navMeshAgent.SetDestination ( newDest );
        }
        // Reaches FlashMe on components of this GameObject, such as FlashColorController.
        SendMessage("FlashMe");
    }

    public LivingObjectController GetLOC()
    {
        return loController;
    }

    /// <summary>
    /// Unparents first, then destroys the whole GameObject; OnDestroy then removes it from
    /// enemyList.
    /// </summary>
    protected void OnDoneDeath()
    {
        transform.parent = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Runs the queued cast once and clears both fields. Clearing castMe is what lets StateCheck
    /// leave CASTING and restore the previous delegate.
    /// </summary>
    public override void DoEventCast ()
    {
        if (castMe != null)
            castMe();

        castMe = null;
        castEffect = null;
    }

    protected void OnDeath(bool playerKill = false)
    {
        // Drops and kill count only apply to player kills; drops is set to null afterwards so a
        // second OnDeath call (a dead enemy hit again) can neither spawn pickups nor count the kill again.
        if (null != drops && playerKill )
        {
            // Kill + 1
            PlayerController.AddKills(1);
            foreach (Drop d in drops )
            {
                // Integer Random.Range excludes its upper bound, so the roll is 0 to 99 and chance
                // acts as a percentage.
                if( Random.Range(0,100) < d.chance )
                {
                    if (d.pickupPrefab != null)
                    {
                        PickupManager.GeneratePickup(d.pickupPrefab, this.transform.position, 1f);
                    }
                    else
                    {
                        // The upper bound is exclusive here too, so min 1 and max 4 spawns 1 to 3
                        // pickups of the given type.
                        PickupManager.GeneratePickup(Random.Range(d.min, d.max), d.type, this.transform.position);
                    }
                }
            }
        }

        drops = null;

        // Stops state logic and pathing, leaving the enemy in place until OnDoneDeath destroys it.
        updateDelegate = null;

        navMeshAgent.Stop();
    }

    protected void OnDestroy()
    {
        if ( enemyList.Contains(this) )
            enemyList.Remove(this);
    }

    protected void Awake()
    {
        if (enemyList == null)
            enemyList = new List<EnemyController>();

        enemyList.Add(this);

        // Caches sibling components that Start, Update and the state methods use without null
        // checks.
        navMeshAgent = GetComponent<NavMeshAgent>();
        animController = GetComponent<LOAnimationController>();
        loController = GetComponent<LivingObjectController>();
        creatureType = TYPE.MOB;

        if (muzzle != null)
            loController.SetMuzzle(muzzle);
    }

    protected void Start()
    {
        // Every enemy begins by heading for its waypoint or the crystal.
        updateDelegate = UpdateAssaultCrystal;

        if (enemyattacks == null || enemyattacks.Length == 0)
        {
            GenerateDefaultActionDict();
        }
        else
        {
            GenerateActionDict();
        }

        // NavMeshAgent.angularSpeed is in degrees per second, while RotateTowards takes radians;
        // 120 becomes about 2.09.
        rotateSpeed = navMeshAgent.angularSpeed * Mathf.PI / 180;

        if (atkRange == null)
        {
            // Attempt to fetch hittable range
            atkRange = GetComponent<SphereCollider>();

            if (atkRange == null)
            {
                // With no assigned or existing sphere, a disabled trigger is added only to supply
                // a 0.5 reach radius. Because it is disabled, it raises no trigger events.
                atkRange = gameObject.AddComponent<SphereCollider>();
                atkRange.radius = 0.5f;
                atkRange.isTrigger = true;
                atkRange.enabled = false;
            }
        }

        loController.SetStats(stats);

        // Base speed captured before Update applies any stat multiplier.
        moveSpeed = navMeshAgent.speed;

        // Enemy generates life bar
        InGameUIController.GenerateLifeBar(loController, false);
    }

    protected void Update()
    {
        // Stunned frames skip the state method but still run the animation and speed bookkeeping
        // below.
        if (updateDelegate != null && ! CheckStunMovestuff () )
            updateDelegate();

        animController.SetSpeed(navMeshAgent.velocity.magnitude);
        // Pushes the agent along its facing by actMoveSpd each frame, on top of any path movement.
        // This is zero whenever StateCheck has reset it.
        navMeshAgent.Move(transform.forward * actMoveSpd * Time.deltaTime);

        // Check if speedmod is applied. Otherwise detect change in defaultspeed
        if (currMoveMod != loController.statMods.movespeed)
        {
            // For example, base 3.5 with a multiplier of 0.5 sets the agent to 1.75. When the
            // multiplier returns to 1, this block restores 3.5.
            currMoveMod = loController.statMods.movespeed;
            navMeshAgent.speed = moveSpeed * currMoveMod;
        }

        // Only while no multiplier is active, a differing agent speed is taken as a new base speed
        // that was set elsewhere.
        if (moveSpeed != navMeshAgent.speed && loController.statMods.movespeed == 1f)
        {
            moveSpeed = navMeshAgent.speed;
        }

        // Cooldowns tick down even while stunned. A timer may go slightly negative, which
        // RotateAndAttack treats as ready.
        foreach(Attacks a in enemyattacks) {
          if (a.timer > 0) {
            a.timer -= Time.deltaTime;
          }
        }
    }

    protected GlobalConst.DelegateVoid castMe;
    protected GameObject castEffect;

    protected float actMoveSpd;

    protected float moveSpeed;
    protected float kbTime;

    protected bool prevStun;
    protected GlobalConst.DelegateVoid prevUpdateDel;

    /// <summary>
    /// Returns true on every stunned frame and stops the agent. On the first frame after the stun
    /// ends, it returns false and resets currState to READY. Whichever state method runs next then
    /// repeats its entry step, reissuing its destination or Stop/Resume.
    /// </summary>
    protected bool CheckStunMovestuff()
    {
        if (loController.GetIsStunned())
        {
            navMeshAgent.Stop();
            prevStun = true;
        }
        else if (prevStun)
        {
            prevStun = false;
            currState = ENEMYSTATE.READY;
        }

        return prevStun;
    }

    /// <summary>
    /// Turns toward the target on the horizontal plane at up to rotateSpeed per frame. It then
    /// starts an attack only when the target is within reach and inside atkAngle of the facing.
    /// </summary>
    protected void RotateAndAttack(float dist)
    {
        // Rotate towards player
        if (animController.IsCanMove())
        {
            Vector3 dirToTarget = target.GetCenterPos() - transform.position;
            dirToTarget.y = 0.0f;

            float maxRotation = rotateSpeed * Time.deltaTime;
            // A zero magnitude delta keeps the forward vector at unit length while limiting the
            // turn to maxRotation radians.
            Vector3 newForward = Vector3.RotateTowards(transform.forward, dirToTarget, maxRotation, 0.0f);

            Debug.DrawRay(transform.position, newForward, Color.red);
            transform.rotation = Quaternion.LookRotation(newForward);
        }

        if (animController.IsCanAtk())
        {
            // Reach is atkRange.radius plus the target's hittable range. With radius 0.5, hittable
            // range 1 and atkAngle 10, attacks fire only within 1.5 units and 10 degrees.
            if (dist < atkRange.radius + target.GetHittableRange())
            {
                Vector3 forward = transform.forward;
                forward.y = 0;
                Vector3 atkDir = target.transform.position - transform.position;
                atkDir.y = 0;

                if (Vector3.Angle(forward, atkDir) < atkAngle)
                {
                    // Randomize attacks and cooldowns; without any, the default "attack1" is used
                    if (enemyattacks.Length == 0) {
                      animController.EcAtkInput("attack1");
                    }
                    // Scans from a random start index to the end and plays the first attack whose
                    // timer has run out. Entries before the start index are not tried on that
                    // frame.
                    for (int i = Random.Range(0, enemyattacks.Length); i < enemyattacks.Length; i++) {
                      if (enemyattacks[i].timer <= 0) {
                        animController.EcAtkInput(enemyattacks[i].animation);
                        enemyattacks[i].timer = enemyattacks[i].cooldown;
                        break;
                      }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The next waypoint if one is set, otherwise the crystal.
    /// </summary>
    protected Vector3 GetDestination()
    {
        if (currWaypoint == null)
            return CrystalController.GetCrystalPosition();

        return currWaypoint.transform.position;
    }

    protected void UpdateAssaultCrystal()
    {
        // The entry step runs on arrival in this state, including after a stun has reset the state
        // to READY.
        if (currState != ENEMYSTATE.ASSAULTCRYSTAL)
        {
            currState = ENEMYSTATE.ASSAULTCRYSTAL;
            navMeshAgent.SetDestination(GetDestination());
            navMeshAgent.Resume();
            target = CrystalController.GetCrystalLOC();
        }

        // Within stoppingDistance plus 0.1 of the current destination, advances to the next
        // waypoint. If GetNextWP returns null, GetDestination falls back to the crystal.
        if (currWaypoint != null && (navMeshAgent.stoppingDistance + 0.1f) > Vector3.Distance(navMeshAgent.destination, transform.position))
        {
            currWaypoint = currWaypoint.GetNextWP();
            navMeshAgent.SetDestination(GetDestination());
        }

        // The crystal is attacked only while it is CONVERTING and within reach.
        if (CrystalController.GetCrystalType() == CrystalController.CRYSTALTYPE.CONVERTING
            && Vector3.Distance(transform.position, target.transform.position) <= atkRange.radius + target.GetHittableRange())
        {
            updateDelegate = UpdateAtkTarget;
        }

        StateCheck();
    }

    protected void UpdateChasePlayer()
    {
        if (currState != ENEMYSTATE.CHASEPLAYER)
        {
            currState = ENEMYSTATE.CHASEPLAYER;
            target = PlayerController.GetLOC();
            navMeshAgent.updatePosition = true;
        }

        // The destination is refreshed every frame so the path follows a moving player.
        navMeshAgent.SetDestination(target.transform.position);

        StateCheck();
    }

    protected void UpdateAtkTarget()
    {
        if (currState != ENEMYSTATE.ATKTARGET)
        {
            currState = ENEMYSTATE.ATKTARGET;
            // Stops pathing while attacking. StateCheck resumes the agent during a chase, and the
            // crystal and kite states resume it in their entry steps.
            navMeshAgent.Stop();
        }

        float dist = Vector3.Distance(transform.position, target.transform.position);

        RotateAndAttack(dist);

        StateCheck();
    }

    protected void UpdateKiteTarget()
    {
        // Without a kite distance or a target there is nothing to back away from, so only
        // StateCheck runs.
        if ( kiteRange == 0 || target == null )
        {
            StateCheck();
            return;
        }

        if (currState != ENEMYSTATE.KITETARGET)
        {
            currState = ENEMYSTATE.KITETARGET;
            navMeshAgent.updatePosition = true;
            Vector3 destination = (transform.position - target.transform.position).normalized * kiteRange + transform.position;
            navMeshAgent.SetDestination ( destination );
            navMeshAgent.Resume();
        }

        // Either reaching the retreat point or being at least kiteRange from the target ends the
        // kite and returns to attacking.
        if (navMeshAgent.remainingDistance <= 0.01f)
            updateDelegate = UpdateAtkTarget;

        if (Vector3.Distance(transform.position, target.transform.position) >= kiteRange)
            updateDelegate = UpdateAtkTarget;

        StateCheck();
    }

    protected void UpdateCastAbility()
    {
        if (currState != ENEMYSTATE.CASTING)
        {
            currState = ENEMYSTATE.CASTING;
            navMeshAgent.Stop();
        }

        // Sends the special input on each frame the animator allows an attack while castMe is
        // still set, spawning castEffect at the enemy each time. DoEventCast clears castMe, after
        // which StateCheck restores the previous state.
        if (animController.IsCanAtk() && castMe != null)
        {
            animController.OnInput ( MoveInput.INPUT.SPECIAL );
            if (castEffect != null)
            {
                GameObject fx = (GameObject)Instantiate ( castEffect );
                fx.transform.position = transform.position;
            }
        }

        StateCheck();
    }

    /// <summary>
    /// Builds the animator's action table keyed by animation name, copying each Attacks entry into
    /// an Attack. When an animation name repeats, only the first entry is kept. A cast action is
    /// always added.
    /// </summary>
    protected void GenerateActionDict()
    {
        Dictionary<string, MyAction> input2AtkDict = new Dictionary<string, MyAction>();

        Attack atkObj = null;
        foreach (Attacks a in enemyattacks) {
            if (input2AtkDict.ContainsKey(a.animation)) {
                continue;
            }

            atkObj = new Attack();
            atkObj.actionId = a.animation;
            atkObj.damage = a.damage;
            atkObj.animation = a.animation;
            atkObj.projectile = a.projectile;
            atkObj.hitSound = a.hitSound;
            atkObj.effects = a.effects;
            atkObj.atkType = a.atkType;
            atkObj.crunchyTime = a.crunchyTime;
            atkObj.legacyHitStart = a.legacyHitStart;
            atkObj.legacyHitEnd = a.legacyHitEnd;
            atkObj.particleAttach = a.particleAttach;
            atkObj.legacySoundId = a.legacySoundId;
            atkObj.legacySoundStart = a.legacySoundStart;
            atkObj.cooldown = a.cooldown;

            input2AtkDict.Add(atkObj.actionId, atkObj);
        }

        MyAction castObj = new MyAction();
        castObj.actionId = "cast";
        // atkObj is non-null exactly when enemyattacks has an entry, since the first entry always
        // enters the empty dictionary.
        if (atkObj != null)
        {
            castObj.animation = "attack1";
        }

        input2AtkDict.Add(castObj.actionId, castObj);

        animController.SetActionDict(input2AtkDict);
    }

    /// <summary>
    /// Fallback when no attacks are configured: a single 10-damage attack1 plus a cast action
    /// sharing its animation. This matches the attack1 input that RotateAndAttack sends when
    /// enemyattacks is empty.
    /// </summary>
    protected void GenerateDefaultActionDict()
    {
        Dictionary<string, MyAction> input2AtkDict = new Dictionary<string, MyAction>();

        Attack normalAtk = new Attack();
        normalAtk.actionId = "attack1";
        normalAtk.damage = 10;
        normalAtk.animation = "attack1";

        input2AtkDict.Add(normalAtk.actionId, normalAtk);

        MyAction castAction = new MyAction();
        castAction.actionId = "cast";
        castAction.animation = "attack1";

        input2AtkDict.Add(castAction.actionId, castAction);

        animController.SetActionDict(input2AtkDict);
    }

    /// <summary>
    /// Runs at the end of every state method and only swaps updateDelegate, so each transition
    /// takes effect next frame. Casting has priority: in CASTING nothing else changes until castMe
    /// is cleared. A pending cast pre-empts all other transitions once the animator allows an
    /// attack.
    /// </summary>
    protected void StateCheck()
    {
        // Any extra forward push ends as soon as the animator allows free movement.
        if ( animController.IsCanMove() )
            SetActMoveSpeed ( 0 );

        if ( currState == ENEMYSTATE.CASTING )
        {
            if ( castMe == null )
            {
                if ( prevUpdateDel != null )
                    updateDelegate = prevUpdateDel;
                else
                    updateDelegate = UpdateAssaultCrystal;
                return;
            }
        }
        else if ( animController.IsCanAtk() && castMe != null)
        {
            // Avoids saving UpdateCastAbility itself, which would leave no state to return to
            // after the cast.
            if (updateDelegate != UpdateCastAbility)
            {
                prevUpdateDel = updateDelegate;
            }

            updateDelegate = UpdateCastAbility;

            return;
        }
        // Readjust
        if (currState == ENEMYSTATE.ASSAULTCRYSTAL)
        {
            // STANDARD and IGNOREPLAYER enemies are not drawn to the player by distance here;
            // STANDARD ones turn on the player through OnDamage.
            if ( behaviour == BEHAVIOUR.HOSTILE || behaviour == BEHAVIOUR.IGNORECRYSTAL )
            {
                // Hostile or crystal, check player distance
                if (Vector3.Distance(transform.position, PlayerController.playerController.transform.position) < aggroRange)
                {
                    updateDelegate = UpdateChasePlayer;
                }
            }
        }
        else if (currState == ENEMYSTATE.CHASEPLAYER)
        {
            // Below, being within reach switches to attacking; otherwise the agent is resumed,
            // since UpdateAtkTarget stops it.
            float dist = Vector3.Distance(transform.position, target.transform.position);
            // IGNORECRYSTAL is absent from this test, so those enemies keep chasing the player at
            // any distance.
            if (behaviour == BEHAVIOUR.IGNOREPLAYER || behaviour == BEHAVIOUR.HOSTILE || behaviour == BEHAVIOUR.STANDARD)
            {
                // Ignore player, check if player is still there
                if (dist > aggroRange)
                {
                    updateDelegate = UpdateAssaultCrystal;
                    return;
                }
            }

            // Pew :     
            if (dist < atkRange.radius + target.GetHittableRange())
                updateDelegate = UpdateAtkTarget;
            else
                navMeshAgent.Resume();
        }
        else if (currState == ENEMYSTATE.ATKTARGET)
        {
            // Checks run in order: beyond aggroRange gives up the target, closer than kiteRange
            // backs away, and beyond reach closes in. With aggroRange 10, kiteRange 3 and reach
            // 1.5, a target at 2 triggers kiting and one at 5 triggers a chase.
            if (animController.IsCanMove())
            {
                float dist = Vector3.Distance(transform.position, target.transform.position);
                if (dist > aggroRange)
                {
                    // Target is out of range, degrade status
                    if (behaviour == BEHAVIOUR.IGNORECRYSTAL)
                        updateDelegate = UpdateChasePlayer;
                    else
                        updateDelegate = UpdateAssaultCrystal;
                }
                else if (kiteRange != 0 && dist < kiteRange)
                {
                    updateDelegate = UpdateKiteTarget;
                }
                else if (dist > atkRange.radius + target.GetHittableRange())
                {
                    // Out of range, get closer! :DD
                    if (target == PlayerController.GetLOC())
                    {
                        updateDelegate = UpdateChasePlayer;
                    }
                    else
                    {   // Crystal
                        updateDelegate = UpdateAssaultCrystal;
                    }
                }
            }
            else
            {
                Debug.LogWarning(!(GetComponent<Animation>().IsPlaying("attack1") || GetComponent<Animation>().IsPlaying("attack2")) + " " + loController.GetIsStunned());
                // While the animator still blocks movement, movement is forced free only once
                // neither attack1 nor attack2 is playing and the enemy is not stunned.
                if (!GetComponent<Animation>().IsPlaying("attack1")
                    && !GetComponent<Animation>().IsPlaying("attack2")
                    && !loController.GetIsStunned()
                    )
                {
                    animController.CanMove();
                    // Animation net isn't properly reset, reset explicitly
                    navMeshAgent.Resume();
                }
            }
        }
        else if (currState == ENEMYSTATE.KITETARGET)
        {
            // The logic don't require anything here
        }
    }
}
