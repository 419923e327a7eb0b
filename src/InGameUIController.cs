/*
 * Runs the in-game HUD. A static instance set in Awake lets other code post the wave countdown,
 * soul count, floating text and life bars without a reference, and each static entry point does
 * nothing when no instance exists. Update polls the player's HP and the crystal's HP every frame
 * and redraws a fill bar only when its value changed. Button handlers pause or resume through
 * Time.timeScale and forward attack and dash presses to PlayerController. Quit restores normal
 * time before loading the town scene.
 */
using UnityEngine;
using I2.Loc;

public class InGameUIController:MonoBehaviour
{
	public static InGameUIController inGameUIController;
	public UISprite hpBar;
	public UISprite mpBar;
	public UILabel soulLabel;
	public UILabel nextwaveLabel;
	public GameObject goLifeBar;
	public GameObject HUDTextGO;
	public Transform parent;
	public EndScreenController endScreenController;

	protected HUDText playerHUDText;
	/// <summary>
	/// Caches the last drawn values so Update can skip unchanged bars.
	/// </summary>
	BarInfo hpInfo;
	BarInfo mpInfo;

	LivingObjectController playerLOC;

	public UIPlayTween pauseButtonTweener;

	public static EndScreenController GetESC()
	{
		if(inGameUIController==null)
			return null;
		return inGameUIController.endScreenController;
	}

	public static void ShowPlayerHUDText(string str, Color col, float t=0.0f)
	{
		if(inGameUIController==null)
			return;
		inGameUIController.PShowPlayerHUDText(str,col,t);
	}

	public static void ShowHUDText(Transform target, string str, float t=0.0f)
	{
		ShowHUDText(target,str,Color.white,t);
	}
	public static void ShowHUDText(Transform target, string str, Color col, float t=0.0f)
	{
		if(inGameUIController==null)
			return;
		inGameUIController.PShowHUDText(target,str,col,t);
	}
	
	private struct BarInfo
	{
		public float currVal;
		public float maxVal;
		public float currFrac;
	}
	
	public static void UpdateStringStats()
	{
		if(inGameUIController==null)
			return;

		// Reads the count straight from the player instance, so that instance must exist.
		inGameUIController.soulLabel.text=""+PlayerController.playerController.soulPoint;
	}

	public static void SetNextWaveString(string val)
	{
		if(inGameUIController==null)
			return;
		
		inGameUIController.nextwaveLabel.text=""+val;
	}


	public static void GenerateLifeBar(LivingObjectController loc, bool alwaysShow = false)
	{
		if(inGameUIController==null)
			return;
		// The bar is created under parent at this controller's pose. SetTargetLOC then sets what
		// it tracks.
		GameObject go=Instantiate(inGameUIController.goLifeBar,inGameUIController.transform.position,
		                          inGameUIController.transform.rotation, inGameUIController.parent) as GameObject;
		go.GetComponent<LifebarController>().SetTargetLOC(loc);
		go.SetActive(true);
		// SetActive triggers Awake and OnEnable but not Start. The flag is therefore in place
		// before the bar's first Update reads it.
		go.GetComponent<LifebarController>().alwaysShow=alwaysShow;
	}
	
	public void OnClickPause()
	{
		// A time scale of zero freezes every Time.deltaTime-driven timer, including wave
		// countdowns and combo decay.
		Time.timeScale=0.0f;
	}
	public void OnClickResume()
	{
		Time.timeScale=1.0f;
	}
	public void OnClickRetry()
	{
		GameController.OnRetry();
	}
	public void OnClickQuit()
	{	
		// Without this reset the loaded scene would start frozen if the player quit while paused.
		Time.timeScale=1.0f;
		SceneLoaderController.LoadScene(PlayerMetaData.GetTownScene(),true,true);
	}
	
	public void OnClickHpPot()
	{
	}
	public void OnClickMpPot()
	{
	}
	public void OnClickAtkLight()
	{
		PlayerController.TriggerAtkLight();
	}
	public void OnClickAtkHeavy()
	{
		PlayerController.TriggerAtkHeavy();
	}
	public void OnClickDash()
	{
		PlayerController.TriggerDash();
	}
	
	//special button
	public void OnSpecial()
	{
		PlayerController.TriggerSpecial();
	}
	
	protected void OnDestroy()
	{
		if(inGameUIController==this)
		{
			inGameUIController=null;
		}
	}
	
	protected void Awake()
	{
		inGameUIController=this;
	}
	
	
	// Use this for initialization
	protected void Start () {
		playerLOC=PlayerController.GetLOC();
		if(playerLOC != null)
		{
			// Both caches start at the maximum value, so Update redraws a bar only once its
			// current value differs from that.
			hpInfo.currVal=hpInfo.maxVal=playerLOC.GetMaxHp();
			mpInfo.currVal=mpInfo.maxVal=CrystalController.GetMaxHP();
		}
		UpdateStringStats();
	}
	

	void OnApplicationPause()
	{
		// Acts only when the game is not already paused, so the pause tween is not played twice.
		if(Time.timeScale != 0.0f)
		{
			pauseButtonTweener.Play(true);
			OnClickPause();
		}
	}

	
	// Update is called once per frame
	protected void Update () {
		if(playerLOC!=null)
		{
			if(playerLOC.GetCurrentHp()!=hpInfo.currVal)
			{
				hpInfo.currVal=playerLOC.GetCurrentHp();
				hpInfo.maxVal=playerLOC.GetMaxHp();
				// Fills the bar by fraction. For example, 30 / 120 gives 0.25.
				hpBar.fillAmount=hpInfo.currVal/hpInfo.maxVal;
			}
			if(CrystalController.GetCurrHP()!=mpInfo.currVal)
			{
				mpInfo.currVal=CrystalController.GetCurrHP();
				mpInfo.maxVal=CrystalController.GetMaxHP();
				mpBar.fillAmount=mpInfo.currVal/mpInfo.maxVal;
			}
		}
	}
	
	protected void PShowPlayerHUDText(string str, Color col, float t=0.0f)
	{
		if(HUDTextGO==null)
			return;
		// Floating text for the player is anchored to the player's transform.
		PShowHUDText(PlayerController.playerController.transform,str,col,t);
	}
	
	protected void PShowHUDText(Transform target, string str, Color col, float t, bool follow=false)
	{
		if(HUDTextGO==null)
			return;
		// Spawns the HUD prefab under parent, then moves it to the target's world position.
		GameObject go=Instantiate(inGameUIController.HUDTextGO,inGameUIController.transform.position,inGameUIController.transform.rotation, inGameUIController.parent) as GameObject;
		go.transform.position= target.transform.position;
		UIFollowTarget follower=go.GetComponentInChildren<UIFollowTarget>();
		follower.target=target;
		HUDText hud=go.GetComponent<HUDText>();
		if(hud==null)
		{
			// The HUDText component may sit on the root or on a child of the prefab.
			hud=go.GetComponentInChildren<HUDText>();
		}
		hud.Add(str, col, t);
		HUDTextKillerController killer=go.GetComponent<HUDTextKillerController>();
		// The prefab needs a HUDTextKillerController on its root, and it is given the same target.
		killer.follow=target;
	}
}
