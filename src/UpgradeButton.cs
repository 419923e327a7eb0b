using UnityEngine;

/// <summary>
/// Upgrade button that follows a tower stand like the build button. It attaches only to stands
/// whose tower is below max level, and it tracks only while the stand reports OnUse; otherwise it
/// returns to its start location. A press while unpaused charges the price for the tower's current
/// level, credits part of it as sell value, upgrades the tower, and detaches once max level is
/// reached.
/// </summary>
public class UpgradeButton : Button 
{
	public SystemLogic systemLogic;
	public Vector2 positionOffset;
	public float[] price;

	private TowerStand targetStand;
	private Vector2 defaultPosition;
	private Vector2 onScreenPosition;

	void Start ()
	{
		defaultPosition = thisObj.Location;
		onScreenPosition = defaultPosition;
		// The offset authored for 960 by 640 is rescaled once to pixels, so (48, 32) becomes (96,
		// 54) at 1920 by 1080.
		positionOffset = new Vector2(Screen.width * positionOffset.x / 960, Screen.height * positionOffset.y / 640);
	}

	protected override void Update ()
	{
		base.Update();

		if(targetStand && targetStand.OnUse())
		{
			onScreenPosition = Camera.main.WorldToScreenPoint(targetStand.transform.position);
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

	public void SetTarget(TowerStand target)
	{
		if(target.GetTower().GetLevel() < target.GetTower().GetMaxLevel())
		{
			targetStand = target;
	
			onScreenPosition = Camera.main.WorldToScreenPoint(targetStand.transform.position);
			thisObj.Location = new Vector2((onScreenPosition.x + positionOffset.x) / Screen.width * (Screen.width * (640.0f/Screen.height)),
			                               (onScreenPosition.y + positionOffset.y) / Screen.height * 640);
			ResetArea();
		}
	}

	/// <summary>
	/// Converts a pixel position into layout units the same way tracking does, but with no offset
	/// or target.
	/// </summary>
	public void SetPosition(Vector2 position)
	{
		thisObj.Location = new Vector2(position.x / Screen.width * (Screen.width * (640.0f/Screen.height)),
		                               position.y / Screen.height * 640);
		ResetArea();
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

	public override void Pressed(Vector2 touchPos)
	{
		if(Time.timeScale != 0.0f)
		{
			// The price is indexed by level minus one: a level 2 tower with price {50, 80} costs
			// 80 and gains 40 of sell value.
			if(targetStand && systemLogic.SpendGold(price[targetStand.GetTower().GetLevel()-1]))
			{
				targetStand.GetTower().IncreaseValue(price[targetStand.GetTower().GetLevel()-1]*GlobalConst.sellTowerRatio);
				targetStand.GetTower().Upgrade();
				if(targetStand.GetTower().GetLevel() >= targetStand.GetTower().GetMaxLevel())
				{
					ResetPosition();
				}
			}
		}
	}
}
