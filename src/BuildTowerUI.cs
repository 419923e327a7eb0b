/*
 * Keeps one scene-wide tower menu, published through a static field that Awake sets and OnDestroy
 * clears. A tower stand calls ShowButtons with its transform and current tower id; this shows the
 * option group mapped to that id and remembers the stand as target. The click handlers turn a
 * button press into a tower id and pass it, through TryBuild or TrySell, to that stand's
 * TowerStandController. HideMe closes the menu only for the stand that opened it.
 */
using UnityEngine;

public class BuildTowerUI : MonoBehaviour {
	public static BuildTowerUI buildTowerUI;
	public Camera UICam;

	[System.Serializable]
	public class Map
	{
		public string towerId;
		public GameObject options;
	}

	/// <summary>
	/// Each entry links a tower id to the group of buttons shown while a stand holds that tower, so
	/// an entry with an empty id is the one shown for a stand with nothing built.
	/// </summary>
	public Map[] buttonMap;
	public Transform target;
	private string currTower;

	public static void ShowButtons(Transform target , string currTower = "")
	{
		if(buildTowerUI == null)
		{
			return;
		}

		GameObject alreadyOn = null;

		foreach(Map item in buildTowerUI.buttonMap)
		{
			// alreadyOn keeps a later entry that shares the matched group from switching it back
			// off.
			if(currTower == item.towerId)
			{
				alreadyOn = item.options;
				item.options.SetActive(true);
			}
			else if(alreadyOn != item.options)
			{
				item.options.SetActive(false);
			}
		}

		buildTowerUI.target = target;
		buildTowerUI.currTower = currTower;
		Debug.Log("UI " + buildTowerUI.currTower);
	}

	public static void HideMe(Transform target)
	{
		// Calls from any other stand are ignored, so one stand's exit cannot close a menu that
		// another stand opened.
		if(buildTowerUI == null || buildTowerUI.target != target)
		{
			return;
		}

		buildTowerUI.target = null;

		foreach(Map item in buildTowerUI.buttonMap)
		{
			item.options.SetActive(false);
		}

		buildTowerUI.currTower = string.Empty;
	}

	public void ClickLight()
	{
		TryBuild("light");
	}

	public void ClickNature()
	{
		TryBuild("nature");
	}

	public void ClickWater()
	{
		TryBuild("water");
	}

	public void ClickFire()
	{
		TryBuild("fire1");
	}

	public void ClickThunder()
	{
		TryBuild("thunder1");
	}

	public void ClickPlant()
	{
		TryBuild("plant1");
	}

	public void ClickRock()
	{
		TryBuild("rock1");
	}

	public void ClickWater2()
	{
		TryBuild("steam1");
	}
	public void ClickIce()
	{
		TryBuild("ice1");
	}

	public void ClickUpgrade()
	{
		if(currTower == string.Empty)
		{
			return;
		}

		// Replaces the last character with 2, so "fire1" becomes "fire2".
		TryBuild(currTower.Substring(0 , currTower.Length - 1) + "2");
	}


	public void ClickSell()
	{
		if(currTower == string.Empty)
		{
			return;
		}

		TrySell();
	}

	protected void TrySell()
	{
		if(target == null)
		{
			return;
		}

		Debug.Log("TRYSELL " + target);
		target.GetComponent<TowerStandController>().SellTower();
	}

	protected void TryBuild(string id)
	{
		if(target == null)
		{
			return;
		}

		Debug.Log("TryBuild " + id);
		target.GetComponent<TowerStandController>().BuildTower(id);
	}

	protected void OnDestroy() {
		buildTowerUI = null;
	}
	protected void Awake()
	{
		buildTowerUI = this;
	}

	protected void Start()
	{
		foreach(Map item in buttonMap)
		{
			item.options.SetActive(false);
		}
	}

	protected void Update()
	{
		if(target != null)
		{
		}

	}
}
