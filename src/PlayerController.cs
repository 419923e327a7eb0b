/*
 * Controls the player creature and exposes it through a static instance, so other scripts can read
 * its position, HP, kills and soul points or trigger attack inputs. Keyboard or TSJoystick input
 * moves the player through a NavMeshAgent. Attack keys and the static trigger methods pass their
 * inputs to LOAnimationController. Awake caches components and registers the instance, and Start
 * builds the action dictionary and applies stats. Until Awake has run, the static getters return
 * zero, null or a fixed point.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : CreatureController {
	public static PlayerController playerController;

	public float moveSpeed;
	public float rotateSpeed;

	/// <summary>
	/// soulPoint is the spendable balance. soulPointCollected only grows and keeps the running
	/// total gathered.
	/// </summary>
	public int soulPoint;
	protected int soulPointCollected;

	LOAnimationController animController;
	LivingObjectController loController;
	UnityEngine.NavMeshAgent navMeshAgent;
	MyAction[] actionList;

	float actMoveSpd;
	int kills;
	float waitToDance = 2.0f;

	int DashCall;

	/// <summary>
	/// When no player exists, returns a point 10 units below the origin.
	/// </summary>
	public static Vector3 GetPosition(){
		if(playerController == null)
			return Vector3.down*10;
		return playerController.transform.position;
	}
	public static float GetBlueBoxRange(){
		if(playerController == null || playerController.loController == null)
			return 0;
		return playerController.loController.blueBoxRange;
	}
	public static MyAction GetCurrAct(){
		if(playerController == null)
			return null;
		if(playerController.loController == null)
			return null;
		return playerController.loController.GetCurrAct();
	}
	public static int GetCurrHP(){
		if(playerController == null)
			return 0;
		if(playerController.loController == null)
			return 0;
		return playerController.loController.GetCurrentHp();
	}
	public static int AddKills(int val){
		if(playerController == null)
			return 0;
		playerController.kills += val;
		return playerController.kills;
	}
	public static int GetSPCollected(){
		if(playerController == null)
			return 0;
		return playerController.soulPointCollected;
	}
	public static int GetKills(){
		if(playerController == null)
			return 0;
		return playerController.kills;
	}
	public static void TriggerAtkLight(){
		if(playerController == null)
			return;
		playerController.animController.OnInput(MoveInput.INPUT.ATKLIGHT);
	}
	public static void TriggerAtkHeavy(){
		if(playerController == null)
			return;
		playerController.animController.OnInput(MoveInput.INPUT.ATKHEAVY);
	}
	public static void TriggerSpecial(){
		if(playerController == null)
			return;
		playerController.animController.OnInput(MoveInput.INPUT.SPECIAL);
	}
	public static void TriggerDash(){
		if(playerController == null)
			return;
		playerController.animController.OnInput(MoveInput.INPUT.DASH);
	}
	public static LivingObjectController GetLOC(){
		if(playerController == null)
			return null;
		return playerController.loController;
	}

	/// <summary>
	/// Returns false and adds nothing when MP is already at or above max, which leaves the pickup
	/// on the ground. Otherwise it passes the full value to loController.
	/// </summary>
	public bool AddMp(int val){
		if(loController.GetCurrentMp() >= loController.GetMaxMp())
			return false;
		loController.AddMp(val);
		return true;
	}
	public bool AddHealth(int val){
		if(loController.GetCurrentHp() >= loController.GetMaxHp())
			return false;
		loController.AddHp(val);
		return true;
	}

	public void UpdateVal(int value, PickupController.TYPE type){
	}

	public void OnDamage(bool fromPlayer){
		UIComboController.S_ResetCombo();
	}
	public override void CCOnWeaponHit(){
		UIComboController.S_IncrementCombo();
	}

	public void AddSoul(int val){
		soulPoint += val;
		soulPointCollected += val;
		InGameUIController.UpdateStringStats();
	}
	/// <summary>
	/// Deducts only when the balance covers the cost. For example, a balance of 30 against a cost
	/// of 50 returns false and leaves 30.
	/// </summary>
	public bool TryDeductSoul(int val){
		if(soulPoint < val)
			return false;
		soulPoint -= val;
		InGameUIController.UpdateStringStats();
		return true;
	}

	protected void OnDeath(bool playerKill = false){
		Debug.Log("PLAYER DIE");
		GameController.OnLose();
	}

	public override void SetActMoveSpeed(float val){
		actMoveSpd = val;
	}
	public override float GetActMoveSpeed(){
		return actMoveSpd;
	}

	protected void OnDestroy(){
		playerController = null;
	}

	protected void Awake () {
		animController = GetComponent<LOAnimationController>();
		playerController = this;
		loController = GetComponent<LivingObjectController>();
		navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
		creatureType = TYPE.PLAYER;
		// The inspector moveSpeed is passed to SkillProgression as the second argument, and the
		// result replaces it.
		moveSpeed = SkillProgression.GetSkillVal("speed", moveSpeed);
	}

	void Start () {
		GenerateActionDict();
		loController.SetStats(PlayerData.GetPlayerStats());
		loController.SetFromPlayer(true);
	}
		
	void Update () {
		UpdateInputs();
		// Movement runs in Update when timeScale is not 1 and in FixedUpdate at normal speed, so
		// exactly one of the two paths moves the player at any given time scale.
		if(Time.timeScale != 1)
			UpdateMovement();
	}
	void FixedUpdate(){
		if(Time.timeScale == 1)
			UpdateMovement();
	}

	protected void UpdateInputs(){
		if(Input.GetKeyDown(KeyCode.RightControl)){
			animController.OnInput(MoveInput.INPUT.ATKLIGHT);
		}
		if(Input.GetKeyDown(KeyCode.RightShift)){
			animController.OnInput(MoveInput.INPUT.ATKHEAVY);
		}
		if(Input.GetKeyDown(KeyCode.RightAlt)){
			animController.OnInput(MoveInput.INPUT.DASH);
		}
		if(Input.GetKeyDown(KeyCode.Return)){
			animController.OnInput(MoveInput.INPUT.SPECIAL);
		}
	}
	protected void UpdateMovement(){
		Joystick joystick = Joystick.joystick;

		Vector3 moveAmt = Vector3.zero;
		Vector3 direction = Vector3.zero;
		// Keyboard axes are used while any key is held and the left mouse button is not. Otherwise
		// the TSJoystick delta is normalized, so any drag gives full speed in its direction.
		if(Input.anyKey && !Input.GetMouseButton(0)){
			direction = (Vector3.forward * Input.GetAxis("Vertical") + Vector3.right * Input.GetAxis("Horizontal")) * Time.deltaTime * moveSpeed;
		}else{
			Vector2 deltas = TSJoystick.GetInput().normalized;

			direction = (Vector3.forward * deltas.y + Vector3.right * deltas.x) * Time.deltaTime * moveSpeed;
		}
		// Facing is always updated, but the step is applied only when the animation controller
		// allows movement.
		animController.SetTargetFace(direction);
		if(animController.IsCanMove())
			moveAmt = direction;

		if(moveAmt != Vector3.zero){
			
			navMeshAgent.Move(moveAmt);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(moveAmt.x, 0, moveAmt.z), Vector3.up), Time.deltaTime * rotateSpeed);
			animController.SetSpeed(moveSpeed);
		}else{
			animController.SetSpeed(0);
		}

		// A second move along the current facing, scaled by actMoveSpd, is applied on every update
		// even when there is no walking input.
		navMeshAgent.Move(transform.forward * actMoveSpd * Time.deltaTime);

	}

	/// <summary>
	/// Keeps only the first action for each actionId and skips later duplicates.
	/// </summary>
	protected void GenerateActionDict(){
		MyAction[] actions = SkillProgression.GetActions();
		Dictionary<string, MyAction> actionDict = new Dictionary<string, MyAction>();
		foreach(MyAction ma in actions){
			if(!actionDict.ContainsKey(ma.actionId)){
				actionDict.Add(ma.actionId, ma);
			}
		}
		animController.SetActionDict(actionDict);
	}
	public void CheckDash(){
		// Each call increments the counter and reports every threshold already reached. For
		// example, after 30 calls, both the 15 and 30 achievements are reported again on every
		// later call.
		DashCall++;
		if(DashCall >= 15)
			UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_DASH_15", 100.0f, (bool success) => {});
		if(DashCall >= 30)
			UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_DASH_30", 100.0f, (bool success) => {});
		if(DashCall >= 60)
			UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_DASH_60", 100.0f, (bool success) => {});
		if(DashCall >= 90)
			UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_DASH_90", 100.0f, (bool success) => {});
	}
}
