/*
 * Holds the level state and a static instance. OnWin or OnLose ends the game once, then Update
 * polls DialogManager until an end panel may be shown. It then waits waitEndTime seconds, fills
 * the end screen with player and crystal stats, and stops polling. Update also counts level time
 * into a static field and shows it as minutes and seconds.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
    public static float timeSinceLevelStart = 0f;
    public static GameController gameController = null;

	public enum STATE {
		READY,
		WIN,
		LOSE
	}

    public static bool GetHasEnded() {
        if(gameController == null)
            return false;

        return gameController.hasEnded;
    }

    public static bool GetHasWin() {
        if (gameController == null)
            return false;

        return gameController.hasEnded && gameController.state == STATE.WIN;
    }
	
	public static void OnRetry() {
		if(gameController == null)
			return;
		
		gameController.ReloadScene();
	}
	
	public static void OnWin() {
		if(gameController == null)
			return;
		
		// Only the first ending counts; a later win or loss is ignored once the state has left
		// READY.
		if(gameController.state != STATE.READY)
			return;

		gameController.hasEnded = true;
		gameController.state = STATE.WIN;
        // Polling starts in Update from the next frame; the end panel is never shown directly from
        // here.
        gameController.updateCheckCanShow = gameController.CheckCanShowEndPanel;
	}
	
	public static void OnLose() {
		if(gameController == null)
			return;
        
        if(gameController.state != STATE.READY)
            return;
        
        gameController.hasEnded = true;
		gameController.state = STATE.LOSE;
        gameController.updateCheckCanShow = gameController.CheckCanShowEndPanel;
    }
	
	public STATE state;
	public bool hasEnded;
	
	/// <summary>
	/// Counted down with scaled time, so it stalls while PauseGame has set the time scale to zero.
	/// </summary>
	private float waitEndTime = 3f;
	
	private AsyncOperation aso;

    public UILabel timeLabel;
    
    public void PauseGame() {
        Time.timeScale = 0f;
    }
    
    public void ResumeGame() {
        Time.timeScale = 1f;
    }
    
    public void ReloadScene() {
        // Time.timeScale is global and carries into the next scene, so it is reset here; otherwise
        // a paused game would load frozen.
        Time.timeScale = 1f;

        SceneLoaderController.LoadScene(Application.loadedLevelName, true, true);
	}

    private GlobalConst.DelegateVoid updateCheckCanShow;

    protected void CheckCanShowEndPanel() {
        // The check is repeated every frame until DialogManager allows the panel; only then does
        // the countdown start.
        if(DialogManager.CanShowEndPanel(state == STATE.WIN)) {
            updateCheckCanShow = UpdateWaitShow;
        }
    }

    protected void UpdateWaitShow() {
        waitEndTime -= Time.deltaTime;

        if (waitEndTime <= 0f) {
            EndScreenController esc = InGameUIController.GetESC();
            PlayerController pc = PlayerController.playerController;
            LivingObjectController loc = PlayerController.GetLOC();

            if (state == STATE.WIN) {
                esc.InitWin(
                    Mathf.CeilToInt(loc.GetCurrentHp()),
                    PlayerController.GetKills(),
                    PlayerController.GetSPCollected(),
                    Mathf.CeilToInt(CrystalController.GetCrystalLOC().GetCurrentHp()),
                    CrystalController.GetCrystalScoreMod(true));
            } else {
                esc.InitLose(
                    Mathf.CeilToInt(loc.GetCurrentHp()),
                    PlayerController.GetKills(),
                    PlayerController.GetSPCollected(),
                    Mathf.CeilToInt(CrystalController.GetCrystalLOC().GetCurrentHp()),
                    CrystalController.GetCrystalScoreMod(false));
            }

            // Clearing the delegate makes the end screen initialize exactly once.
            updateCheckCanShow = null;
        }
    }
    
    private void OnDestroy() {
        if(gameController == this) {
            gameController = null;
        }
    }

    // Use this for initialization
    void Awake() {
		gameController = this;
        updateCheckCanShow = null;

        // The static timer must be reset here, because static fields keep their values across
        // scene reloads.
        timeSinceLevelStart = 0f;
    }
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(aso != null) {
			Debug.LogWarning(aso.isDone + " " + aso.progress);
		}
		
		if(updateCheckCanShow != null) {
            updateCheckCanShow();
        }

        //Time
        timeSinceLevelStart += Time.deltaTime;

        if (timeLabel != null) {
            // Example: 125.7 seconds reads as 2:05.
            timeLabel.text = string.Format("{0:D}:{1:D2}", Mathf.FloorToInt(timeSinceLevelStart / 60f), Mathf.FloorToInt(timeSinceLevelStart % 60f));
        }
    }
}
