/*
 * Drives the endless-mode main menu: it shows the saved high score, starts the game scene and
 * posts the last run's result through the Facebook SDK. Bragging while logged out stores BragScore
 * as a pending action, starts a login, and runs that action once when the login callback confirms
 * the player is logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook;

public class EndlessMainMenu : MonoBehaviour {
    /// <summary>
    /// Set from outside before a brag; currTime is in whole seconds.
    /// </summary>
    public static int currScore = 0;
    public static int currTime = 0;

	public Text hiScore;

    public string iosAppId = string.Empty;
	
	protected int score;
	protected int scoreTime;

    /// <summary>
    /// Pending action run once after a successful login and then cleared.
    /// </summary>
    protected static GlobalConst.DelegateVoid onFBInitDel;

    protected static string pictureUrl = "https://images.example/share-picture.png";
    protected static string linkName = "Checkout my Trinity World greatness!";
    protected static string linkUrl = "https://game-page.example/";

    public static void TryLogin() {
        // Requests email and publish permissions; the result arrives in LoginCallback.
        FB.Login("email,publish_actions", LoginCallback);
    }

    public static void TryBrag() {
        if(FB.IsLoggedIn) {
            BragScore();
        } else {
            onFBInitDel = BragScore;
            TryLogin();
        }
    }

	public void OnStartGame(){
		SceneLoaderController.LoadScene("EndlessGame", true, true);
	}

    public void OnBuyBtn() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Valtevex.TrinityWorld");

        FBInit();
    }

    // Use this for initialization
    void Start () {
		score = PlayerPrefs.GetInt("HiScore", 0);
		scoreTime = PlayerPrefs.GetInt("HiScoreTime", 0);

        score = SaveManager.instance.saveData.endlessSave.HiScore;
        scoreTime = SaveManager.instance.saveData.endlessSave.HiScoreTime;
				
		if (hiScore != null)
			hiScore.text = "" + score;

        // Registers the initialization and hide callbacks, which currently do nothing.
        FB.Init(FBInit, FBOnHide, null);
    }

    // Update is called once per frame
    void Update () {
		
	}
    
    protected static void FBInit() {
        
    }

    protected static void FBOnHide(bool isHiding) {
        
    }

    private static void BragScore() {

        // Example: currTime 125 and currScore 4200 read as 2:05 and 4,200 under the N format,
        // shown with group separators and two decimals.
        string payload = string.Format("Woohoo! I survived {0:D}:{1:D2} minutes in Trinity World Lite and scored {2:N}! Try it out on the Apple Playstore today!", currTime / 60, currTime % 60, currScore);

        FB.Feed(
			string.Empty,
			linkUrl,
			linkName,
			payload,
			string.Empty,
			pictureUrl,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			null,
			null);
    }
    
    protected static void LoginCallback(FBResult result) {
        Debug.Log("LoginCallback");
        
        if (FB.IsLoggedIn) {
            OnLoggedIn();
        }
    }
    
    protected static void OnLoggedIn() {
        Debug.Log("Logged in. ID: " + FB.UserId);

        // Cleared after running so the same brag is not posted again on a later login.
        if(onFBInitDel != null) {
            onFBInitDel();
            onFBInitDel = null;
        }
    }
}
