/*
 * Build button that follows a selected tower stand. SetTarget places it beside the stand, and
 * Update keeps it tracking the stand's screen position or returns it to its start location. A
 * press while unpaused with enough gold spawns the tower on the stand, then detaches the button.
 * Screen pixels are mapped into 640-high layout units.
 */
using UnityEngine;

public class TowerButton : Button
{
	public GameObject towerPrefab;
	public SystemLogic systemLogic;
	public Vector2 positionOffset;
	public float price;

	private Vector2 defaultPosition;
	private Vector2 onScreenPosition;
	private TowerStand targetStand;

	void Start ()
	{
		defaultPosition = thisObj.Location;
		// The inspector offset is authored for 960 by 640 and rescaled once to pixels: at 1920 by
		// 1080, (48, 32) becomes (96, 54).
		positionOffset = new Vector2(Screen.width * positionOffset.x / 960, Screen.height * positionOffset.y / 640);
	}

	protected override void Update ()
	{
		base.Update();

		if(targetStand)
		{
			onScreenPosition = Camera.main.WorldToScreenPoint(targetStand.transform.position);
			// Both axes reduce to pixels * 640 / Screen.height; at 1080 pixels high, y 540 maps to
			// 320.
			thisObj.Location = new Vector2((onScreenPosition.x + positionOffset.x) / Screen.width * (Screen.width * (640.0f/Screen.height)),
			                               (onScreenPosition.y + positionOffset.y) / Screen.height * 640);
			ResetArea();
		}
		else if(thisObj.Location != defaultPosition)
		{
			thisObj.Location = defaultPosition;
			ResetArea();
		}
		
	}

	public override void Pressed(Vector2 touchPos)
	{
		if(Time.timeScale != 0.0f)
		{
			if(targetStand && systemLogic.SpendGold(price))
			{
				GameObject newTower;
				// count is read before Add, so it is the new tower's index in the list and also
				// becomes its ID.
				int count = systemLogic.towerList.Count;
				newTower  = Instantiate(towerPrefab, targetStand.transform.position, towerPrefab.transform.rotation) as GameObject;
				systemLogic.towerList.Add(newTower.GetComponent<Tower>());
				systemLogic.towerList[count].towerstand = targetStand;
				systemLogic.towerList[count].SetID(count);
				systemLogic.towerList[count].SetValue(price*GlobalConst.sellTowerRatio);
				targetStand.Used(newTower.GetComponent<Tower>());
				ResetPosition();
			}
		}
	}

	public void ResetPosition()
	{
		if(targetStand)
		{
			targetStand = null;
			thisObj.Location = defaultPosition;
			ResetArea();
		}
	}

	public void SetTarget(TowerStand target)
	{
		targetStand = target;
		
		onScreenPosition = Camera.main.WorldToScreenPoint(targetStand.transform.position);
		thisObj.Location = new Vector2((onScreenPosition.x + positionOffset.x) / Screen.width * (Screen.width * (640.0f/Screen.height)),
		                               (onScreenPosition.y + positionOffset.y) / Screen.height * 640);

		ResetArea();
	}
}
