/*
 * Holds the game's towns, each with a town scene, an optional intro scene and an ordered list of
 * levels. The data is read from XML the first time any static S_ helper needs it;
 * InitLevelProgression reads the demo file when DemoScript.instance exists, and the main file
 * otherwise. The static helpers make sure the shared instance exists, then pass the call to the
 * instance lookups. Lookups return null for a missing town or level, and the scene getters turn
 * that null into "Home".
 */
using UnityEngine;


/*
Xml format

Towns->
    Town scene
    Levels*
    	BossScene

*/

public class LevelProgression {

    public class Level
    {
        public string levelScene = string.Empty;
        public string postLevelScene = string.Empty;
        public bool continueNextLevel = false; //use levelCtrl if false, return to start if true
    }

    public class Town
    {
        public string townScene = string.Empty;
        public string townIntro = string.Empty;

        public Level[] levels;
    }

    public static LevelProgression levelProgression = null;
    /// <summary>
    /// Whichever instance is constructed last becomes the shared one, and that includes the empty
    /// fallback built in InitLevelProgression.
    /// </summary>
    public LevelProgression()
    {
        //ctor will be called on xml load..
        levelProgression = this;
    }

    /// <summary>
    /// Clears the shared reference only while it still points here, so collecting an older instance
    /// leaves a newer one in place.
    /// </summary>
    ~LevelProgression()
    {
        if (levelProgression == this) levelProgression = null;
    }

    /// <summary>
    /// The S_ helpers all follow the same pattern: load on first use, then delegate. With no data
    /// loaded, this one returns null.
    /// </summary>
    public static LevelProgression.Level S_GetLevel(int townIdx, int levelIdx)
    {
        if (levelProgression == null) InitLevelProgression();

        return levelProgression.GetLevel(townIdx, levelIdx);
    }

    public static string S_GetTownSceneFirstEnter(int townIdx)
    {
        if (levelProgression == null) InitLevelProgression();

        return levelProgression.GetTownScene(townIdx, true);
    }

    public static string S_GetTownScene(int townIdx)
    {
        if (levelProgression == null) InitLevelProgression();

        return levelProgression.GetTownScene(townIdx);
    }

    /// <summary>
    /// Loads once; the demo build reads a separate progression file. A file that is missing or
    /// does not read leaves an empty progression, with no towns or levels.
    /// </summary>
    public static void InitLevelProgression()
    {
        // Loading happens once. Later calls return here even if the demo state has changed since.
        if (levelProgression != null) return;

        if (DemoScript.instance)
        {
            Debug.Log("Loading Demo Level Progression");
            levelProgression = (LevelProgression)XmlManager.LoadInstanceAsXml("DemoLevelProgression", typeof(LevelProgression)) ?? new LevelProgression();
        }
        else
        {
            Debug.Log("Loading Level Progression");
            levelProgression = (LevelProgression)XmlManager.LoadInstanceAsXml("LevelProgression", typeof(LevelProgression)) ?? new LevelProgression();
        }
    }
	
    public LevelProgression.Town GetTown(int townIdx)
    {
        if (towns == null)
            return null;

        if (towns.Length <= townIdx)
            return null;

        if (towns[townIdx] == null)
            return null;

        return towns[townIdx];

    }

    /// <summary>
    /// Example: a town with townIntro "IntroA" and townScene "TownA" gives "IntroA" when firstTime
    /// is true and "TownA" otherwise. An empty townIntro always gives townScene.
    /// </summary>
    public string GetTownScene(int townIdx, bool firstTime = false)
    {
        Town t = GetTown(townIdx);
        if (t == null) return "Home";

        if (firstTime && t.townIntro != string.Empty) return t.townIntro;
        else return t.townScene;
    }



    /// <summary>
    /// Returns null when towns is null, when either index is past the end of its array, or when the
    /// slot is null.
    /// </summary>
    public LevelProgression.Level GetLevel(int townIdx, int levelIdx)
    {

        if (towns == null)
            return null;

        Debug.Log(towns.Length);

        if (towns.Length <= townIdx)
            return null;

        if (towns[townIdx] == null)
            return null;

        LevelProgression.Town town = towns[townIdx];

        if (town.levels.Length <= levelIdx)
            return null;

        if (town.levels[levelIdx] == null)
            return null;

        return town.levels[levelIdx];

    }

    /// <summary>
    /// Falls back to "Home" when GetLevel finds nothing, the same way GetTownScene does.
    /// </summary>
    public string GetLevelScene(int townIdx, int levelIdx)
    {
        Level l = GetLevel(townIdx, levelIdx);
        if (l == null) return "Home";
        return l.levelScene;
    }

    /// <summary>
    /// Filled by the XML load and left null when the file gives no towns.
    /// </summary>
    public Town[] towns;
}
