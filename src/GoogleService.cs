/*
 * Scene component that signs in to Google Play Games and reports achievements and leaderboard
 * scores from gameplay events. Awake logs either the game start or the scene entry. On the main
 * menu, Start signs in, and a successful sign-in triggers SaveManager's cloud load. Gameplay calls
 * the tower, attack and HP methods to set flags and counters, and checkFinAchivement reads those
 * flags to award end-of-level achievements. Five of the six tower flags are static and shared
 * across instances, and Start clears them together with the counters.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoogleService : MonoBehaviour {
	public static bool loginSuccess;
	public string firebaseString;
	public string AchivementId;
	public string AchivementId2;
	public string AchivementId3;
	public string LeaderBoardId;
	bool authenticated;
	string userName;
	public bool MainMenu;
	public EndlessMainMenu endlessMainMenu;
	public LivingObjectController playerObject;
	public int HiScore;

	[HideInInspector]
	public bool buildTower, hackSlash;
	[HideInInspector]
	public static bool lightTower, lightTower2, natureTower, natureTower2, waterTower;
	[HideInInspector]
	public bool waterTower2;

	private int natureCounter, waterCounter, lightCounter;
	// Use this for initialization
	void Awake () {
		// When DemoScript.instance exists, this component removes itself; Destroy takes effect at
		// the end of the frame, so the rest of Awake still runs.
		if(DemoScript.instance) { Destroy(this); }
		if(MainMenu)
			FirebaseAnalyticStatic.StartGame ();
		else if(!string.IsNullOrEmpty(firebaseString))
			FirebaseAnalyticStatic.EnterScene (firebaseString);
	}

	void Start () {
		if(MainMenu)
			CallSignIn ();
		natureCounter = 0;
		waterCounter = 0;
		lightCounter = 0;
		buildTower = false;
		hackSlash = false;
		// Clears the static tower flags, since they keep their values across scene loads;
		// waterTower2 is an instance field and starts false on each new object.
		lightTower = lightTower2 = natureTower = natureTower2 = waterTower = false;
	}

	public void showAhievementUI() {
		// Signs in again before opening the dialog; authentication completes through a callback,
		// so the UI may open before sign-in finishes.
		CallSignIn ();
		Social.ShowAchievementsUI ();
	} 

	public void showLeaderBoard() {
		// Submits HiScore before opening the leaderboard, and the outcome of the report is
		// ignored.
		Social.ReportScore (HiScore, LeaderBoardId, (bool success) => {
			return;
		});
		Social.ShowLeaderboardUI ();
	} 

	public void Achievement01() {
		Debug.Log(string.Format("Achievement {0} unlocked.", AchivementId));
		// Progress 100 marks a standard achievement as fully unlocked.
		Social.ReportProgress (AchivementId, 100, (bool success) => {
			return;
		});
	}

	public void Achievement02() {
		Debug.Log(string.Format("Achievement {0} unlocked.", AchivementId2));
		Social.ReportProgress (AchivementId2, 100, (bool success) => {
			return;
		});
	}

	public void Achievement03() {
		Debug.Log(string.Format("Achievement {0} unlocked.", AchivementId3));
		Social.ReportProgress (AchivementId3, 100, (bool success) => {
			return;
		});
	}

	public void Achievement02Incre()
	{
		// Adds one step to an incremental achievement; the service unlocks it once its step total
		// is reached.
		PlayGamesPlatform.Instance.IncrementAchievement (AchivementId2, 1, (bool success) => {
			return;
		});
	}

	public void SlimeIncre()
	{
		Debug.Log("Slime Death");
		// A single slime death advances all three configured achievements by one step each.
		PlayGamesPlatform.Instance.IncrementAchievement (AchivementId, 1, (bool success) => {
			return;
		});
		PlayGamesPlatform.Instance.IncrementAchievement (AchivementId2, 1, (bool success) => {
			return;
		});
		PlayGamesPlatform.Instance.IncrementAchievement (AchivementId3, 1, (bool success) => {
			return;
		});
	}

	public void CallSignIn()
	{
		// EnableSavedGames is required for the SavedGame client that the cloud saves go through.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.EnableSavedGames()
			.RequestServerAuthCode(false)
			.RequestIdToken()
			.Build();

		// InitializeInstance must run before Activate so that the platform is created with this
		// configuration.
		PlayGamesPlatform.InitializeInstance (config);
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				authenticated = true;
				Debug.Log ("GPGS Login Success");
				userName = Social.localUser.userName;
				// Cloud progress is pulled only from this success branch of sign-in.
				SaveManager.instance.LoadFromCloud();
			} else {
				authenticated = false;
				Debug.Log ("GPGS Login Failed");
				userName = "unavailable";
			}
		});
	}

	public void CheckHP()
	{
		if(playerObject == null) { return; }
		// The thresholds are nested. With hp 15, only the 20 achievement is reported. With hp 1,
		// all three are reported. With hp 0 or below, the 20 and 10 achievements are reported, but
		// not the hp-1 one.
		if(playerObject.hp <= 20)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_HP_20", 100, (bool success) => {
				return;
			});

			if(playerObject.hp <= 10)
			{
				Social.ReportProgress ("ACHIEVEMENT_ID_HP_10", 100, (bool success) => {
					return;
				});

				if(playerObject.hp == 1)
					Social.ReportProgress ("ACHIEVEMENT_ID_HP_1", 100, (bool success) => {
						return;
					});
			}
		}
	}

	public void checkFinAchivement()
	{
		// The no-tower and no-attack checks exclude each other: if no tower was built, the
		// no-attack award is skipped even when no attack was made.
		if (!buildTower)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_NO_TOWER", 100, (bool success) => {
				return;
			});	
		}
		else if(!hackSlash)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_NO_ATTACK", 100, (bool success) => {
				return;
			});	
		}
		// All six flags must be true, which means each of the six bTower methods has been called
		// since Start cleared them.
		if(lightTower == true && lightTower2 == true && natureTower == true && natureTower2 == true && waterTower == true && waterTower2 == true)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_ALL_TOWERS", 100, (bool success) => {
				return;
			});	
		}
	}

	public void bLightTower1()
	{
		lightTower = true;
	}

	public void bLightTower2()
	{
		lightTower2 = true;
	}

	public void bnatureTower1()
	{
		natureTower = true;
	}

	public void bnatureTower2()
	{
		natureTower2 = true;
	}

	public void bwaterTower1()
	{
		waterTower = true;
	}

	public void bwaterTower2()
	{
		waterTower2 = true;
	}

	public void natureAdd()
	{
		buildTower = true;
		natureCounter++;
		// The counter keeps rising past 30, so every build from the 30th onward reports the
		// achievement again.
		if(natureCounter >= 30)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_NATURE_30", 100, (bool success) => {
				return;
			});	
		}
	}

	public void waterAdd()
	{
		buildTower = true;
		waterCounter++;
		if(waterCounter >= 30)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_WATER_30", 100, (bool success) => {
				return;
			});	
		}
	}

	public void lightAdd()
	{
		buildTower = true;
		lightCounter++;
		if(lightCounter >= 30)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_LIGHT_30", 100, (bool success) => {
				return;
			});	
		}
	}

	public void AtkCheck()
	{
		hackSlash = true;
	}

	public void ResetProgress()
	{
		// Wipes all local PlayerPrefs and replaces the save with a fresh SaveData. It then starts
		// a cloud upload of that empty save before loading the Title scene.
		PlayerPrefs.DeleteAll();
		SaveManager.instance.saveData = new SaveData();
		SaveManager.instance.SaveToCloud();
		SceneManager.LoadScene("Title");
	}

	public void OpenSavedUI()
	{
		// Performs the same reset as ResetProgress: local prefs are wiped, an empty save is
		// uploaded, and the Title scene is loaded.
		PlayerPrefs.DeleteAll();
		SaveManager.instance.saveData = new SaveData();
		SaveManager.instance.SaveToCloud();
		SceneManager.LoadScene("Title");
	}

	void ShowSelectUI() {
		// Lists at most one save and allows deleting it, but not creating a new one.
		uint maxNumToDisplay = 1;
		bool allowCreateNew = false;
		bool allowDelete = true;

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ShowSelectSavedGameUI("Select saved game", maxNumToDisplay, allowCreateNew, allowDelete, OnSavedGameSelected);
	}

	void OnSavedGameSelected (SelectUIStatus status, ISavedGameMetadata game) {
		if (status == SelectUIStatus.SavedGameSelected) {
			
		}
	}
}
