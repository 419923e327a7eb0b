/*
 * Holds the tower definitions set on a scene component and exposes them through static lookups by
 * ID. Awake registers the instance as towerData, and OnDestroy clears it only if it is still the
 * registered one. So the lookups need an awake instance in the scene.
 */
using UnityEngine;

public class TowerData : MonoBehaviour {
	
	[System.Serializable()]
	public class TowerList
	{
		public string ID = "";
		public GameObject tower = null;
		public GameObject buildGO = null;
		public GameObject sellEffect = null;

		public int cost = 0;
		public float buildTime = 0;
		public int sellValue = 0;
				
	}

	public GameObject defaultBuildTower = null;
	public GameObject defaultSellEffect = null;
	public TowerList[] towerList = null;
		
	//---------------------- Fell Free to Modify the code below ------------------
	public static TowerData towerData;

	/// <summary>
	/// Linear search by ID. Returns null if no entry matches.
	/// </summary>
	public static GameObject GetTower(string id)
	{
		foreach( TowerList item in towerData.towerList)
		{
			if(item.ID == id)
			{
				return item.tower;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Missing values are filled on first lookup and written into the stored entry, so they
	/// persist. A buildTime of 0 becomes 5. With a ratio of 0.5, a cost of 25 gives a sellValue of
	/// 13.
	/// </summary>
	public static TowerList GetTowerData(string id)
	{
		foreach( TowerList item in towerData.towerList)
		{
			if(item.ID == id)
			{
				if(item.buildGO == null)
				{
					item.buildGO = towerData.defaultBuildTower;
				}
				if(item.sellEffect == null)
				{
					item.sellEffect = towerData.defaultSellEffect;
				}
				if(item.buildTime == 0)
				{
					item.buildTime = 5;
				}
				if(item.sellValue == 0)
				{
					item.sellValue = Mathf.CeilToInt(item.cost * GlobalConst.sellTowerRatio);
				}
				
				return item;
			}
		}
		
		return null;
	}
	
	//-------------------------------------------------------
	protected void OnDestroy()
	{
		if(towerData == this)
		{
			towerData = null;
		}
	}
	
	protected void Awake()
	{
		towerData = this;
	}

}
