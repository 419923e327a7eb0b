/*
 * Pages through the level panels of one town. Each panel in levels fades out or in through its
 * TweenAlpha when the current index changes. unlocked comes from PlayerMetaData.GetLevelIdx and
 * caps how far forward paging can go, and -1 means no cap. Update shows or hides the prev and next
 * buttons using the same bounds. The LoadLvl wrappers start a level of this town by a fixed index.
 */
using UnityEngine;

public class QuestWindowController : MonoBehaviour {

    public int townNum = 0;
    /// <summary>
    /// Highest reachable page index. With unlocked 2 and 5 panels, pages 0 to 2 can be reached.
    /// </summary>
    public int unlocked = 0;
    public GameObject[] levels;
    public GameObject prevButton;
    public GameObject nextButton;

    protected int currIdx = 0;

    /// <summary>
    /// These take no parameters so UI events can bind to them. LoadLvl1 maps to index 0.
    /// </summary>
    public void LoadLvl1() { LoadLevel(0); }
    public void LoadLvl2() { LoadLevel(1); }
    public void LoadLvl3() { LoadLevel(2); }
    public void LoadLvl4() { LoadLevel(3); }
    public void LoadLvl5() { LoadLevel(4); }
    public void LoadLvl6() { LoadLevel(5); }
    public void LoadLvl7() { LoadLevel(6); }
    public void LoadLvl8() { LoadLevel(7); }
    public void LoadLvl9() { LoadLevel(8); }
    public void LoadLvl10() { LoadLevel(9); }

    public void LoadLevel(int idx)
    {
        
        PlayerMetaData.S_StartLevel(townNum, idx);
    }

    public void Prev()
    {
        if (currIdx - 1 < 0) return;
        //disable current
        levels[currIdx].GetComponent<TweenAlpha>().PlayReverse();
        currIdx--;

        //enable new
        levels[currIdx].GetComponent<TweenAlpha>().PlayForward();
    }

    public void Next()
    {
        // && binds tighter than ||, so the unlocked cap applies only when unlocked is not -1.
        if (currIdx + 1 >= levels.Length ||
            currIdx + 1 > unlocked && unlocked != -1)
            return;

        //disable current
        levels[currIdx].GetComponent<TweenAlpha>().PlayReverse();
        currIdx++;

        //enable new
        levels[currIdx].GetComponent<TweenAlpha>().PlayForward();
    }

    public void GoToIdx(int idx)
    {
        // Out-of-range or locked indexes are ignored, and the current panel stays shown.
        if (idx < 0 || idx >= levels.Length ||
            idx > unlocked && unlocked != -1)
            return;

        //disable current
        levels[currIdx].GetComponent<TweenAlpha>().PlayReverse();
        currIdx = idx;

        //enable new
        levels[currIdx].GetComponent<TweenAlpha>().PlayForward();
    }

	// Use this for initialization
	void Start () {

        // Reads the unlocked index before subscribing, so the first GoToIdx uses current save
        // data. The handler keeps it up to date after later loads.
        SaveLoadFinishEvent();
        SaveManager.OnLoadCompleted += SaveLoadFinishEvent;

        // Opens on the last panel when there is no cap, and on the highest unlocked panel
        // otherwise. currIdx is 0 at this point, so panel 0 is the one faded out.
        if(unlocked == -1)
            GoToIdx(levels.Length-1);
        else
            GoToIdx(unlocked);
	}

    void SaveLoadFinishEvent()
    {
        unlocked = PlayerMetaData.GetLevelIdx(townNum);
    }

    void OnDestroy()
    {
        // Unsubscribes from the static event so it stops calling this destroyed component.
        SaveManager.OnLoadCompleted -= SaveLoadFinishEvent;
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame, so the buttons follow changes to both currIdx and unlocked.
        if (currIdx - 1 < 0)
        {
            prevButton.SetActive(false);
        }
        else
        {
            prevButton.SetActive(true);
        }

        if (currIdx + 1 >= levels.Length ||
            currIdx + 1 > unlocked && unlocked != -1)
        {
            nextButton.SetActive(false);
        }
        else
        {
            nextButton.SetActive(true);
        }
	}
}
