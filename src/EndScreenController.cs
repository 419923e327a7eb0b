/*
 * Shows the end-of-level panel for a win or a loss. InitWin and InitLose fill the result labels,
 * record the outcome state and call ShowPanel, which pauses time, switches the win and lose
 * objects and calls MapOff on each OmegaFunction that has a MapOffObject. A win also grants the
 * mission score as coins. A loss with a timeAlive label scores survival time instead and stores
 * any new high scores. The continue and retry buttons then act on the stored state.
 */
using UnityEngine;

public class EndScreenController : MonoBehaviour {
	protected enum STATE
	{
		READY,
		WIN,
		LOSE
	}

	public GameObject winBG;
	public GameObject loseBG;
	public GameObject[] winGOs;
	public GameObject[] loseGOs;
	public GameObject[] turnOffs;
	public UILabel hpRemaining;
	public UILabel killCount;
	public UILabel spCollected;
	public UILabel missionPoints;
	public UILabel timeAlive;
	private STATE state;
	public GoogleService googleService;

	public void InitWin(int hp , int kill , int sp , int crystalLife , float crystalMod)
	{
		// The score rounds up: crystalLife 7 with crystalMod 1.5 gives 10.5 and so 11.
		int score = Mathf.CeilToInt(crystalLife * crystalMod);
		hpRemaining.text = string.Empty + hp;
		killCount.text = string.Empty + kill;
		spCollected.text = string.Empty + sp;
		missionPoints.text = string.Empty + score;
		state = STATE.WIN;

		ShowPanel(true);

		PlayerMetaData.S_PingWinLevel();
		PlayerMetaData.AddCoins(score);
	}

	public void InitLose(int hp , int kill , int sp , int crystalLife , float crystalMod)
	{
		hpRemaining.text = string.Empty + hp;
		killCount.text = string.Empty + kill;
		spCollected.text = string.Empty + sp;
		missionPoints.text = string.Empty + Mathf.CeilToInt(crystalLife * crystalMod);

		if(timeAlive != null)
		{
			// Survival time shows as minutes and two-digit seconds, so 125.7 s reads "2:05". The
			// score becomes ceil(seconds × crystalMod) and replaces the crystal-based mission
			// points.
			timeAlive.text = string.Format("{0:D}:{1:D2}" , Mathf.FloorToInt(GameController.timeSinceLevelStart / 60f) , Mathf.FloorToInt(GameController.timeSinceLevelStart % 60f));
			EndlessMainMenu.currTime = Mathf.FloorToInt(GameController.timeSinceLevelStart);
			EndlessMainMenu.currScore = Mathf.CeilToInt(GameController.timeSinceLevelStart * crystalMod);
			missionPoints.text = string.Empty + EndlessMainMenu.currScore;

			// The score and time records are checked separately, and each is written to
			// PlayerPrefs and the save data only when beaten; SaveToCloud runs either way.
			if(SaveManager.instance.saveData.endlessSave.HiScore < EndlessMainMenu.currScore)
			{
				PlayerPrefs.SetInt("HiScore" , EndlessMainMenu.currScore);
				SaveManager.instance.saveData.endlessSave.HiScore = EndlessMainMenu.currScore;
			}

			if(SaveManager.instance.saveData.endlessSave.HiScoreTime < EndlessMainMenu.currTime)
			{
				PlayerPrefs.SetInt("HiScoreTime" , EndlessMainMenu.currTime);
				SaveManager.instance.saveData.endlessSave.HiScoreTime = EndlessMainMenu.currTime;
			}
			SaveManager.instance.SaveToCloud();
		}

		state = STATE.LOSE;
		ShowPanel(false);
	}

	public void OnBrag()
	{
		EndlessMainMenu.TryBrag();
	}

	public void OnContinue()
	{
		PlayerMetaData.SavePlayerData();
		// A win runs the post-level step, which goes on to the next scene itself; otherwise back to
		// town. Data is saved either way.
		if(state == STATE.WIN)
		{
			PlayerMetaData.S_ContinuePostLevel();
		}
		else
		{
			PlayerMetaData.ReturnToTown();
		}
	}

	public void OnRetry()
	{
		Debug.Log("RETRY ");
		Debug.Log(state);
		// The state stays READY until InitWin or InitLose runs, so retry does nothing before a
		// result is shown.
		if(state == STATE.READY)
		{
			return;
		}

		GameController.OnRetry();
	}

	protected void ShowPanel(bool win)
	{
		Time.timeScale = 0;
		base.gameObject.SetActive(true);

		bool winMode = win;
		bool loseMode = !win;

		// For a win the losing set is switched off before the winning set is switched on, and the
		// other way round for a loss, so an object listed in both ends up active.
		if(win)
		{
			if(loseGOs != null)
			{
				foreach(var item in loseGOs)
				{
					item.SetActive(loseMode);
				}
			}

			loseBG.SetActive(loseMode);
		}

		if(winGOs != null)
		{
			foreach(var item in winGOs)
			{
				item.SetActive(winMode);
			}
		}

		winBG.SetActive(winMode);

		 if(!win)
		{
			if(loseGOs != null)
			{
				foreach(var item in loseGOs)
				{
					item.SetActive(loseMode);
				}
			}

			loseBG.SetActive(loseMode);
		}

		var allMapOffs = FindObjectsOfType<OmegaFunction>();
		foreach(var item in allMapOffs)
		{
			if(item.MapOffObject != null)
			{
				item.MapOff();
			}
		}
	}

	protected void SetTurnOffs(bool val)
	{
		Debug.Log("Babe");
		if(turnOffs == null)
		{
			return;
		}

		foreach(var item in turnOffs)
		{
			item.SetActive(val);
		}
	}

	private void Awake()
	{
	}

	private void Start () {
	}

	// Update is called once per frame
	private void Update()
	{
	}

    public void UpdateScore () {
        googleService.HiScore = EndlessMainMenu.currScore;
        googleService.showLeaderBoard();
    }
}
