/*
 * Runs one tower build spot. Each instance joins the static towerStands list on Awake and leaves
 * it on OnDestroy, and GetBuildTowerNum counts the stands holding a finished tower. Player
 * hitboxes entering the trigger open BuildTowerUI for this stand, and the menu calls BuildTower or
 * SellTower back. BuildTower pays the cost, places the construction object and sets updateDelegate
 * to UpdateBuildTower. Update runs that each frame until the build time runs out, the finished
 * tower is swapped in and the stand returns to ACTIVE.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerStandController : MonoBehaviour {
	public static List<TowerStandController> towerStands;
	public GameObject completeParticle;
	[System.Serializable]
	public enum TOWERSTATE
	{
		ACTIVE,
		BUILDING
	}

	private string currTower = string.Empty;
	public static int GetTowerStandsNum()
	{
		// Creates the list if no stand has woken yet, so the count is 0 instead of a null access.
		if(towerStands == null)
		{
			towerStands = new List<TowerStandController>();
		}

		return towerStands.Count;
	}

	public static int GetBuildTowerNum()
	{
		int count = 0;

		if(towerStands == null)
		{
			return count;
		}

		foreach(TowerStandController towerStand in towerStands)
		{
			// A stand counts only once its build has finished and it holds a tower id.
			if(towerStand.currTower != string.Empty && towerStand.towerState == TOWERSTATE.ACTIVE)
			{
				count++;
			}
		}

		return count;
	}

	private TOWERSTATE towerState;

	private GameObject buildGO;
	private GameObject tower;
	private float currBuildTime;

	/// <summary>
	/// Number of player blue hitboxes inside the trigger. The menu hides when it drops to 0, and it
	/// is reset to 0 rather than left negative.
	/// </summary>
	[SerializeField]
	private int triggerCounter;

	public bool IsActiveTower()
	{
		return towerState == TOWERSTATE.ACTIVE && currTower != string.Empty;
	}

	public void SellTower()
	{
		TowerData.TowerList towerList = TowerData.GetTowerData(currTower);

		if(towerList == null)
		{
			Debug.LogError("Towerdata is null in Selltower");
			return;
		}

		if(PlayerController.playerController == null)
		{
			return;
		}
		PlayerController.playerController.AddSoul(towerList.sellValue);

		// Reset the tower on the ground
		currTower = string.Empty;

		if(towerList.sellEffect != null)
		{
			ParticleManager.SpawnParticle(towerList.sellEffect , this.transform);
		}

		if(tower != null)
		{
			tower.transform.parent = null;
			Destroy(tower);
		}

		InGameUIController.ShowHUDText(this.transform , towerList.sellValue.ToString() , UnityEngine.Color.cyan);

		// currTower is now empty, so a player still in range gets the menu reopened for a bare
		// stand.
		BuildTowerUI.HideMe(this.transform);
		if(triggerCounter > 0 && towerState == TOWERSTATE.ACTIVE)
		{
			BuildTowerUI.ShowButtons(this.transform , currTower);
		}

	}

	public void CancelBuilding()
	{
		if(towerState != TOWERSTATE.BUILDING)
		{
			return;
		}
	}


	public void BuildTower(string id)
	{

		// A stand that is still building rejects new orders. The cost is taken only after the
		// tower data is found, and nothing is built if the player cannot pay.
		if(towerState != TOWERSTATE.ACTIVE)
		{
			return;
		}

		// Find tower ID in a list
		GameObject newTower = TowerData.GetTower(id);

		TowerData.TowerList towerList = TowerData.GetTowerData(id);

		if(towerList == null)
		{
			return;
		}

		if(!PlayerController.playerController.TryDeductSoul(towerList.cost))
		{
			return;
		}

		// The buildGO field holds the finished tower prefab until UpdateBuildTower places it,
		// while towerList.buildGO is the object shown during the build.
		newTower = towerList.tower;
		buildGO = newTower;

		// Build it here onto the mesh
		if(tower != null)
		{
			tower.transform.parent = null;
			Destroy(tower);
		}

		if(towerList.buildGO != null)
		{
			tower = (GameObject)GameObject.Instantiate( towerList.buildGO ,this.transform.position,towerList.buildGO.transform.rotation);
			tower.transform.parent = this.transform;
			tower.transform.position = this.transform.position;
		}

		if(completeParticle != null)
		{
			ParticleManager.SpawnParticle(completeParticle , this.transform);
		}

		currBuildTime = towerList.buildTime;
		currTower = towerList.ID;

		updateDelegate = UpdateBuildTower;
		BuildTowerUI.HideMe(this.transform);
		// Clearing the counter means the menu reopens after the build only if a hitbox enters
		// during or after it.
		triggerCounter = 0;
		InGameUIController.ShowHUDText(this.transform , "-" + towerList.cost, UnityEngine.Color.cyan);
	}

	private GlobalConst.DelegateVoid updateDelegate;

	public void OnClick()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if(other.tag != "Player")
		{
			return;
		}

		HitBoxController hitBoxController = other.GetComponent<HitBoxController>();
		if(hitBoxController != null && hitBoxController.isBlueBox)
		{
			triggerCounter++;
			Debug.Log(currTower);
			if(towerState == TOWERSTATE.ACTIVE )
			{
				BuildTowerUI.ShowButtons(this.transform , currTower);
			}
		}

		StateManager player = other.GetComponent<StateManager>();

		// An entering object whose StateManager collider is enabled goes through the exit path and
		// lowers the counter.
		if(player != null && player.collider.enabled)
		{
			PlayerExitTowerRange();
		}

	}

	public void OnTriggerExit(Collider other)
	{
		if(other.tag != "Player")
		{
			return;
		}

		HitBoxController hitBoxController = other.GetComponent<HitBoxController>();
		if(hitBoxController != null && hitBoxController.isBlueBox)
		{
			PlayerExitTowerRange();
		}
	}

	private void PlayerExitTowerRange()
	{
		triggerCounter--;
		if(triggerCounter <= 0)
		{
			BuildTowerUI.HideMe(this.transform);
			triggerCounter = 0;
		}
	}

	void OnDestroy() {
		if(towerStands.Contains(this))
		{
			towerStands.Remove(this);
		}
	}

	void Awake()
	{
		if(towerStands == null)
		{
			towerStands = new List<TowerStandController>();
		}

		towerStands.Add(this);
	}

	void Start () {
		updateDelegate = null;
	}

	// Update is called once per frame
	void Update () {
		if(updateDelegate != null)
		{
			updateDelegate();
		}
	}

	protected void UpdateBuildTower()
	{
		if(towerState != TOWERSTATE.BUILDING)
		{
			towerState = TOWERSTATE.BUILDING;
		}

		// The build timer uses scaled time, so slow motion stretches a build and a pause holds it.
		currBuildTime -= Time.deltaTime;

		if(currBuildTime > 0)
		{
			return;
		}

		// Complete
		if(completeParticle != null)
		{
			ParticleManager.SpawnParticle(completeParticle , this.transform);
		}

		// Build it here onto the mesh
		if(tower != null)
		{
			tower.transform.parent = null;
			Destroy(tower);
		}
		tower = (GameObject) GameObject.Instantiate(buildGO,this.transform.position,Quaternion.Euler(Vector3.zero));
		tower.transform.parent = this.transform;

		buildGO = null;
		updateDelegate = null;
		towerState = TOWERSTATE.ACTIVE;
		// towerState was just set to ACTIVE, so only the counter decides whether the menu reopens.
		if(triggerCounter > 0 && towerState == TOWERSTATE.ACTIVE)
		{
			BuildTowerUI.ShowButtons(this.transform , currTower);
		}
	}
}
