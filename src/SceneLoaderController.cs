/*
 * Changes scene in two steps. The static LoadScene stores the target in nextLoad and opens the
 * "SceneLoader" scene. There, this component reads nextLoad in Awake, starts an async load with
 * activation held back, fills the loading bar in Update, and then activates the new scene either
 * at once or after a tap. isLoading rejects a second LoadScene from the moment of the call until
 * the loader's Start runs.
 */
using UnityEngine;
using System.Collections;

public class SceneLoaderController : MonoBehaviour
{
    //needed to avoid problems with Application.loadLevel
    public static bool isLoading = false;

    public class NextLoad
    {
        public string sceneName = string.Empty;
        public string prevScene = string.Empty;
        public bool waitTap = false;
    }

    public static NextLoad nextLoad = null;

    //This is where it begins
    //Use this to load
    public static void LoadScene(string scene, bool showLoadScene = true, bool waitTap = true)
    {
        if (isLoading)
        {
            Debug.LogError("Already loading scene??");
            return;
        }

        // Without the loader screen, the scene is loaded directly and nextLoad is left untouched.
        if (!showLoadScene)
        {
            isLoading = false;
            Application.LoadLevel(scene);
            return;
        }

        // Restores normal time so the loader's deltaTime-based timers advance even when the game
        // was paused.
        Time.timeScale = 1f;

        // A single NextLoad object is reused across loads.
        if (nextLoad == null) nextLoad = new NextLoad();
        nextLoad.sceneName = scene;
        nextLoad.prevScene = Application.loadedLevelName;
        nextLoad.waitTap = waitTap;
        isLoading = true;

        Application.LoadLevel("SceneLoader");
    }

    /// <summary>
    /// Instance wrapper so UI events can call the static loader.
    /// </summary>
    public void LoadSceneCaller(string scene, bool showLoadScene = true, bool waitTap = true){ LoadScene(scene, showLoadScene, waitTap); }


    public UISprite loadingBar;
    public GameObject tapToContGO;

    private bool waitTap = false;
    string sceneToLoad = string.Empty;
    /// <summary>
    /// zeroTimer is how many seconds the bar shows at least 0.1. ninetyTimer is the extra wait
    /// after progress reaches 0.9.
    /// </summary>
    public float zeroTimer = 1.5f;
    public float ninetyTimer = 0.5f;

    public void OnTapToContinue()
    {
        // Releases the held-back activation, then clears the stored target.
        aso.allowSceneActivation = true;

        isLoading = false;
        nextLoad.sceneName = string.Empty;
        nextLoad.prevScene = string.Empty;
        Debug.Log("TAP");
    }

	// Use this for initialization
	void Awake () {
        Debug.Log("AWAKED");
        // nextLoad must already be set by LoadScene before this scene loads.
        sceneToLoad = nextLoad.sceneName;
        waitTap = nextLoad.waitTap;

        if (tapToContGO != null)
        {
            tapToContGO.SetActive(false);
        }
	}

    void Start()
    {
        // Cleared here, so a new LoadScene is accepted once the loader scene is running.
        isLoading = false;
        Time.timeScale = 1f;

        Debug.Log("Load Level " + sceneToLoad);

        if (loadingBar != null)
        {
            loadingBar.fillAmount = 0f;
        }

        StartCoroutine(AsyncLevelLoad());
    }

    AsyncOperation aso;
    protected IEnumerator AsyncLevelLoad()
    {
        aso = Application.LoadLevelAsync(sceneToLoad);
        // With activation disallowed, Unity stops reporting progress at 0.9 until activation is
        // allowed, so the bar logic below waits for 0.9 rather than 1.
        aso.allowSceneActivation = false;
        yield return aso;
    }

    // Update is called once per frame
    void Update()
    {
        if (aso != null && loadingBar != null)
        {
            // With the defaults, the bar shows at least 0.1 for the first 1.5 s. It then follows
            // progress until 0.9, waits 0.5 s more, fills completely and calls ShowTapToContinue
            // on every later frame.
            if (zeroTimer > 0f)
            {
                zeroTimer -= Time.deltaTime;
                loadingBar.fillAmount = Mathf.Max(0.1f, aso.progress);
            }
            else if (zeroTimer <= 0f)
            {
                if (aso.progress < 0.9f)
                {
                    loadingBar.fillAmount = aso.progress;
                }
                else
                {
                    if (ninetyTimer > 0f)
                    {
                        ninetyTimer -= Time.deltaTime;
                    }
                    else
                    {
                        loadingBar.fillAmount = 1f;
                        ShowTapToContinue();
                    }
                }
            }
        }
    }


    protected void ShowTapToContinue()
    {
        // With waitTap set, only the tap button is shown and OnTapToContinue activates the scene.
        // Otherwise activation is allowed immediately.
        if (waitTap)
        {
            if (tapToContGO != null)
            {
                tapToContGO.SetActive(true);
            }

        }
        else
        {
            aso.allowSceneActivation = true;
        }
    }
}
