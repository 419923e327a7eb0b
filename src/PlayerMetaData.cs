/*
 * Tracks campaign progress (the furthest unlocked town and level), coins and skill levels through
 * one lazily created static instance, and moves the player between town and level scenes. Every
 * static accessor except SavePlayerData first calls CheckAndGenerateSingleton, which loads the
 * values from PlayerPrefs and the cloud save and reloads them again whenever SaveManager finishes
 * a load. A level starts through StartLevel, which records the indices being played. PingWinLevel
 * moves the unlocked progress forward only when the level won is the furthest one unlocked.
 * ContinuePostLevel then picks a post-level scene, the next level, or a return to town.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMetaData {
    #region static interface
    public static PlayerMetaData playerMetaData;
    /// <summary>
    /// Scene name worked out from currTownIdx in InitData and PingWinLevel; SetTownScene can
    /// replace it.
    /// </summary>
    public string currTown = "Home";
    /// <summary>
    /// currTownIdx and currLevelIdx hold the furthest progress unlocked and are the values saved;
    /// the level being played is kept separately in the currPlaying fields.
    /// </summary>
    public int currTownIdx = 0;
    public int currLevelIdx = 0;
    /// <summary>
    /// Stays -1 until StartLevel runs; StartNextLevel adds one to it to pick the next level.
    /// </summary>
    protected int currPlayingLevelIdx = -1;
    protected int currPlayingTownIdx = -1;
    protected int coins;
    /// <summary>
    /// Set by StartLevel and null when the lookup failed. PingWinLevel compares it by reference
    /// with the furthest unlocked level.
    /// </summary>
    private LevelProgression.Level currLevel;
    /// <summary>
    /// Replaced by an empty dictionary on each InitData, and SavePlayerData does not write it.
    /// </summary>
    private Dictionary<string, int> skillDict;

    #region skills
    public static int GetSkillLevel(string skill)
    {
        CheckAndGenerateSingleton();
        int skillLevel = 0;
        // On a miss the skill is stored with 0, and TryGetValue has already set skillLevel to 0,
        // so unknown skills read as 0.
        if(!playerMetaData.skillDict.TryGetValue(skill, out skillLevel))
        {
            playerMetaData.skillDict.Add(skill, 0);
        }

        return skillLevel;
    }

    /// <summary>
    /// Only the two indices go back to 0, and coins are kept. With save false, the reset stays in
    /// memory and is lost if InitData reloads before any save.
    /// </summary>
    public static void ResetLevelProgression(bool save = true)
    {
        CheckAndGenerateSingleton();

        playerMetaData.currLevelIdx = 0;
        playerMetaData.currTownIdx = 0;
        if(save){
            SavePlayerData();
        }
    }

    public static void ResetSkills(bool save = true)
    {
        CheckAndGenerateSingleton();

        // SavePlayerData does not store skills, so the save here only writes the other fields
        // again.
        playerMetaData.skillDict.Clear();
        if(save){
            SavePlayerData();
        }
    }
    #endregion

    #region Coins
    public static int GetCoins(){
        CheckAndGenerateSingleton();
        return playerMetaData.coins;
    }

    public static void AddCoins(int val){
        CheckAndGenerateSingleton();
        // Only the in-memory total changes; SavePlayerData must run to persist it.
        playerMetaData.coins += val;
    }

    public static bool TryRemoveCoins(int val){
        CheckAndGenerateSingleton();
        // Example: with 30 coins, asking for 50 returns false and leaves 30, and asking for 30
        // leaves 0. Nothing is saved here.
        if(playerMetaData.coins < val) return false;
        playerMetaData.coins -= val;
        return true;
    }
    #endregion

    #region Scene Functionality
    public static void S_StartNextLevel(){
        CheckAndGenerateSingleton();
        playerMetaData.StartNextLevel();
    }

    public static void S_StartLevel(int twnIdx, int levelIdx){
        CheckAndGenerateSingleton();
        playerMetaData.StartLevel(twnIdx, levelIdx);
    }

    public static string GetTownScene(){
        CheckAndGenerateSingleton();
        return playerMetaData.currTown;
    }

    public static int GetTownIdx(){
        CheckAndGenerateSingleton();
        return playerMetaData.currTownIdx;
    }

    public static int GetLevelIdx(int townIdx){
        CheckAndGenerateSingleton();
        // Example: with currTownIdx 2, town 1 gives -1 and towns 2 or 3 both give currLevelIdx.
        // The asked town is only compared, never used to look up a level.
        if(playerMetaData.currTownIdx > townIdx){
            return -1;
        }
        return playerMetaData.currLevelIdx;
    }

    public static int GetCurrLevelIdx(){
        CheckAndGenerateSingleton();
        return playerMetaData.currLevelIdx;
    }

    public static void S_PingWinLevel(){
        CheckAndGenerateSingleton();
        playerMetaData.PingWinLevel();
    }

    public static void S_ContinuePostLevel(){
        CheckAndGenerateSingleton();
        playerMetaData.ContinuePostLevel();
    }

    /// <summary>
    /// The first return to each town loads its first-enter scene and sets the intro_town flag both
    /// in PlayerPrefs and, when a SaveManager exists, in the cloud save, so later visits load the
    /// normal scene.
    /// </summary>
    public static void ReturnToTown(){
        CheckAndGenerateSingleton();
        int value = 0;
        // The key joins the prefix with the town index, so each town has its own flag; the default
        // 0 means the town has not been entered yet.
        value = PlayerPrefs.GetInt("intro_town" + playerMetaData.currTownIdx, value);
        string townScene = LevelProgression.S_GetTownScene(playerMetaData.currTownIdx);
        if(value==0){
            PlayerPrefs.SetInt("intro_town" + playerMetaData.currTownIdx, 1);
            if(SaveManager.instance) SaveManager.instance.saveData.playerMetaSave.intro_town.Set("intro_town" + playerMetaData.currTownIdx, 1);
            townScene = LevelProgression.S_GetTownSceneFirstEnter(playerMetaData.currTownIdx);
        }
        SceneLoaderController.LoadScene(townScene, true, false);
    }
    #endregion

    /// <summary>
    /// Reads playerMetaData directly, so an instance must already exist. PlayerPrefs are written
    /// first, so the local copy is updated even when there is no SaveManager to upload to.
    /// </summary>
    public static void SavePlayerData(){
        PlayerPrefs.SetInt("currLevelIdx", playerMetaData.currLevelIdx);
        PlayerPrefs.SetInt("currTownIdx", playerMetaData.currTownIdx);
        PlayerPrefs.SetInt("playerCoins", playerMetaData.coins);
        if(!SaveManager.instance) return;
        SaveManager.instance.saveData.playerMetaSave.currLevelldx = playerMetaData.currLevelIdx;
        SaveManager.instance.saveData.playerMetaSave.currTownIdx = playerMetaData.currTownIdx;
        SaveManager.instance.saveData.playerMetaSave.playerCoins = playerMetaData.coins;
        Debug.Log("Attempting Save To Cloud");
        SaveManager.instance.SaveToCloud();
    }

    /// <summary>
    /// The null guard makes the OnLoadCompleted subscription happen only once. A finished cloud
    /// load then reruns InitData, replacing any in-memory values that were not saved yet.
    /// </summary>
    protected static void CheckAndGenerateSingleton(){
        if(playerMetaData == null){
            playerMetaData = new PlayerMetaData();
            playerMetaData.InitData();
            SaveManager.OnLoadCompleted += playerMetaData.InitData;
        }
    }

    #endregion

    /// <summary>
    /// Local prefs are read first, then cloud save values overwrite them when available. currTown
    /// is worked out after the cloud override, so it follows the town index in use. Reloading also
    /// clears the skill dictionary.
    /// </summary>
    public void InitData(){
        // Each current field value serves as the fallback. On the first call these are the field
        // defaults, and on later reloads the in-memory values stay when a pref key is missing.
        currLevelIdx = PlayerPrefs.GetInt("currLevelIdx", currLevelIdx);
        currTownIdx = PlayerPrefs.GetInt("currTownIdx", currTownIdx);
        coins = PlayerPrefs.GetInt("playerCoins", coins);
        // Cloud values take priority, but only when the instance, its saveData and playerMetaSave
        // all exist.
        if(SaveManager.instance && SaveManager.instance.saveData != null && SaveManager.instance.saveData.playerMetaSave != null){
            currLevelIdx = SaveManager.instance.saveData.playerMetaSave.currLevelldx;
            currTownIdx = SaveManager.instance.saveData.playerMetaSave.currTownIdx;
            coins = SaveManager.instance.saveData.playerMetaSave.playerCoins;
        }
        currTown = LevelProgression.S_GetTownScene(currTownIdx);
        skillDict = new Dictionary<string, int>();
    }

    public void StartLevel(int twnIdx, int levelIdx){
        // The playing indices are recorded before the lookup, so they stay set even when the level
        // does not exist and the player is sent back to town.
        currPlayingLevelIdx = levelIdx;
        currPlayingTownIdx = twnIdx;
        currLevel = LevelProgression.S_GetLevel (twnIdx, levelIdx);

        if(currLevel != null){
            SceneLoaderController.LoadScene(currLevel.levelScene, true, true);
        } else {
            Debug.LogError("Invalid level " + twnIdx + " " + levelIdx);
            ReturnToTown();
        }
    }

    public void SetTownScene(string townScene){
        currTown = townScene;
    }

    public void UpdateFirebase(){
        // Expects currLevel to be set by a successful StartLevel. The tutorial event is sent only
        // while the "PassTutorialFirebase" key is absent from PlayerPrefs.
        if(currLevel.levelScene == "inGameLv1" && !PlayerPrefs.HasKey("PassTutorialFirebase")){
            FirebaseAnalyticStatic.PassTutorial();
        }
        FirebaseAnalyticStatic.FinishLevel(currLevel.levelScene);
    }

    public void ContinuePostLevel()
    {
        if(currLevel == null)
        {
            Debug.LogError("currLevel in WinLevel is null!");
            return;
        }
        Debug.Log(currLevel.levelScene + " XXX " + currLevel.postLevelScene);
        // Order of choice: a non-empty post-level scene first, then the next level if
        // continueNextLevel is set, and otherwise the town.
        if(currLevel.postLevelScene != string.Empty)
        {

            SceneLoaderController.LoadScene(currLevel.postLevelScene, true, false);
        } else if(currLevel.continueNextLevel)
        {
            StartNextLevel ();
        } else 
        {
            ReturnToTown();
        }
    }

    public void StartNextLevel(){
        if(currLevel == null || !currLevel.continueNextLevel){
            ReturnToTown();
        } else {
            // Works from the level being played, not the furthest unlocked one. Example: replaying
            // town 0 level 2 starts level 3; if it doesn't exist, StartLevel logs an error and
            // returns to town.
            StartLevel(currPlayingTownIdx, currPlayingLevelIdx + 1);
        }
    }

    protected void PingWinLevel(){
        LevelProgression.Level levelPing = LevelProgression.S_GetLevel(currTownIdx, currLevelIdx);
        // Replaying an earlier level, or a failed StartLevel that left currLevel null while a
        // furthest level exists, leaves progress and saves unchanged.
        if(levelPing != currLevel){
            return;
        }
        // Example: with the furthest level at town 0 level 4, level 5 is unlocked if it exists.
        // Otherwise town 1 level 0 is tried, and if neither exists the progress stays where it is.
        levelPing = LevelProgression.S_GetLevel(currTownIdx, currLevelIdx + 1);
        Debug.LogWarning("here2: " + levelPing);
        if( levelPing != null){
            currLevelIdx++;
        } else {
            // try next town
            levelPing = LevelProgression.S_GetLevel(currTownIdx + 1, 0);
            if(levelPing != null){
                currTownIdx++;
                currLevelIdx = 0;
                currTown = LevelProgression.S_GetTownScene(currTownIdx);
            }
        }
        // Saved locally and, when a SaveManager exists, into the cloud save data, but no upload
        // happens until SavePlayerData runs.
        PlayerPrefs.SetInt("currLevelIdx", currLevelIdx);
        PlayerPrefs.SetInt("currTownIdx", currTownIdx);
        if(!SaveManager.instance) return;
        SaveManager.instance.saveData.playerMetaSave.currLevelldx = playerMetaData.currLevelIdx;
        SaveManager.instance.saveData.playerMetaSave.currTownIdx = playerMetaData.currTownIdx;
    }

}
