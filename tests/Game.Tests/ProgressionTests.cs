/*
 * Checks what carries across scenes and runs: the town intro, quest levels and their rewards,
 * level unlocks, skill purchases, local and cloud saves, reset, and the small integer dictionary
 * in the save data. Play.Restart reruns the game on the same data folder, so a test can save, wipe
 * PlayerPrefs or the cloud folder, restart and see what was kept. EnterTown taps past the title
 * and skips the intro dialog whenever it shows.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressionTests
{
	static void EnterTown()
	{
		Play.Do("tap", "wait 3");
		// The intro shows only on a first visit, so the two Next clicks are needed just then.
		if (Play.Scene == "Town1Intro") Play.Do("click DialogNext", "click DialogNext", "wait 3");
	}

	[Fact]
	public void FirstVisitShowsTheIntroOnlyOnce()
	{
		Play.Start();
		Play.Do("tap", "wait 3");
		Assert.Equal("Town1Intro", Play.Scene);
		Play.Do("click DialogNext", "click DialogNext", "wait 3");
		Assert.Equal("Town1", Play.Scene);

		// Restarted on the same data, the intro is skipped.
		Play.Restart();
		Play.Do("tap", "wait 3");
		Assert.Equal("Town1", Play.Scene);
	}

	[Fact]
	public void QuestStartsALevelWhoseWinPaysAndUnlocksThenGoesOnThroughThePostLevelScene()
	{
		Play.Start();
		EnterTown();
		Play.Do("click PlayLv1", "wait 3", "click TapToContinue", "run 2");
		Assert.Equal("inGameLv1", Play.Scene);
		Assert.DoesNotContain(SaveManager.OnLoadCompleted.GetInvocationList(), d => d.Target is SkillWindowController);   // the town's window let go of cloud loads
		PlayerController.GetLOC().statMods.atk = 10f;   // one blow kills
		Play.Do("wait 2");
		for (int i = 0; i < 30 && !GameController.GetHasWin(); i++) Play.Do("key RightControl", "wait 0.5");
		Play.Do("wait 4");
		// The score on the end screen is what the town pays as coins.
		int points = int.Parse(Play.Label("MissionPoints"));
		Assert.True(points > 0);

		Play.Do("click Continue", "wait 3");
		Assert.Equal("PostLv1", Play.Scene);
		Play.Do("click DialogNext", "click DialogNext", "wait 3");
		Assert.Equal("Town1", Play.Scene);
		Assert.Equal(points.ToString(), Play.Label("Coins"));
		// Winning level 1 moves the reached level index to 1.
		Assert.Equal(1, PlayerMetaData.GetCurrLevelIdx());

		Play.Do("click Skill_hp", "click BuySkill");
		// The hp skill costs 10.
		Assert.Equal((points - 10).ToString(), Play.Label("Coins"));

		Play.Restart();
		Play.Do("tap", "wait 3", "run 10");
		// After the restart the quest window shows page 2, holding the newly reached level.
		Assert.True(GameObject.Find("QuestPage2").GetComponent<UIWidget>().isVisible);
		Play.Do("click PlayLv2", "wait 3", "click TapToContinue", "run 2");
		Assert.Equal("inGameLv2", Play.Scene);
		// 145 max HP with the hp skill bought.
		Assert.Equal(145, PlayerController.GetLOC().GetMaxHp());
	}

	[Fact]
	public void TheQuestWindowsHiddenLockedLevelTakesNoClick()
	{
		Play.Start();
		EnterTown();
		// The locked level's button takes no click, so the scene stays Town1.
		Play.Do("click PlayLv2", "wait 3");
		Assert.Equal("Town1", Play.Scene);
	}

	[Fact]
	public void SkillUpgradeCostsCoinsAndHonoursLocksAndPurse()
	{
		Play.Start();
		PlayerMetaData.AddCoins(25);
		EnterTown();
		Play.Do("click Skill_hp");
		// The hp skill is still locked, so its level label is blank.
		Assert.Equal("", Play.Label("SkillLevel"));

		Play.Do("click Skill_special01", "click BuySkill");
		// special01 costs 10: 25 - 10 = 15.
		Assert.Equal("15", Play.Label("Coins"));
		Assert.Equal("1/5", Play.Label("SkillLevel"));
		Assert.Equal(1, SkillProgression.GetSkillLvl("special01"));

		// A second buy is refused: coins and level stay as they were.
		Play.Do("click BuySkill");
		Assert.Equal("15", Play.Label("Coins"));
		Assert.Equal(1, SkillProgression.GetSkillLvl("special01"));
	}

	[Fact]
	public void CloudSaveBringsProgressBackAfterLocalDataIsWiped()
	{
		Play.Start();
		PlayerMetaData.AddCoins(40);
		SkillProgression.SetSkillLevel("special01", 2);

		PlayerPrefs.DeleteAll();
		Play.Restart();
		// With PlayerPrefs wiped, the restart brings coins and skill level back from the cloud
		// save.
		Assert.Equal(40, PlayerMetaData.GetCoins());
		Assert.Equal(2, SkillProgression.GetSkillLvl("special01"));
	}

	[Fact]
	public void LocalProgressStandsUntilACloudLoadBringsDataThenTheCloudTownIsUsed()
	{
		Play.Start();
		PlayerMetaData.AddCoins(50);
		PlayerMetaData.playerMetaData.currLevelIdx = 1;
		PlayerMetaData.SavePlayerData();
		Directory.Delete(Path.Combine(Application.persistentDataPath, "SavedGames"), true);   // never signed in
		Play.Restart();
		EnterTown();
		Assert.Equal("50", Play.Label("Coins"));
		Assert.True(GameObject.Find("QuestPage2").GetComponent<UIWidget>().isVisible);

		// Town index 1 is saved to the cloud while local prefs are wiped, so the restart uses the
		// second town: PlayLv2 there opens inGameLv4.
		PlayerMetaData.playerMetaData.currTownIdx = 1;
		PlayerMetaData.SavePlayerData();
		PlayerPrefs.DeleteAll();
		Play.Restart();
		Play.Do("tap", "wait 3", "click PlayLv2", "wait 3", "click TapToContinue", "run 2");
		Assert.Equal("inGameLv4", Play.Scene);
		Play.Do("click PauseButton", "click QuitButton", "wait 3", "click TapToContinue", "run 2");
		Assert.Equal("Town2", Play.Scene);
	}

	[Fact]
	public void ResetNeedsTheExactWordThenClearsProgress()
	{
		Play.Start();
		PlayerMetaData.AddCoins(40);
		PlayerMetaData.SavePlayerData();

		Play.Do("input ResetInput reset", "click AcceptReset");
		// Lower-case input is refused with a prompt and the coins stay.
		Assert.Equal("Please enter exactly to confirm.", Play.Label("ResetInputLabel"));
		Assert.Equal(40, PlayerMetaData.GetCoins());

		Play.Do("input ResetInput RESET", "click AcceptReset", "run 2");
		// The exact word zeroes the saved coins and removes the local key, and a restart keeps
		// them at 0.
		Assert.Equal(0, SaveManager.instance.saveData.playerMetaSave.playerCoins);
		Assert.False(PlayerPrefs.HasKey("playerCoins"));
		Play.Restart();
		Assert.Equal(0, PlayerMetaData.GetCoins());
	}

	[Fact]
	public void WinningUnlocksOnlyFromTheFrontierAndStepsToTheNextTown()
	{
		Play.Start();
		PlayerMetaData.S_StartLevel(0, 0);
		PlayerMetaData.S_PingWinLevel();
		// Winning level 0 of town 0 moves the reached level to 1.
		Assert.Equal(1, PlayerMetaData.GetCurrLevelIdx());

		PlayerMetaData.playerMetaData.StartLevel(0, 0);
		PlayerMetaData.S_PingWinLevel();
		// Winning level 0 again does not move it further.
		Assert.Equal(1, PlayerMetaData.GetCurrLevelIdx());

		PlayerMetaData.playerMetaData.StartLevel(0, 1);
		PlayerMetaData.S_PingWinLevel();
		// Winning level 1 of town 0 steps on to town 1, level 0, and its Town2 scene.
		Assert.Equal(1, PlayerMetaData.GetTownIdx());
		Assert.Equal(0, PlayerMetaData.GetCurrLevelIdx());
		Assert.Equal("Town2", PlayerMetaData.GetTownScene());
	}

	[Fact]
	public void WithoutASaveManagerTheFirstReturnToTownAndAWinStillGoOn()
	{
		Play.Start();
		// With the save manager destroyed, the intro still shows and a win still lands in
		// PlayerPrefs.
		Object.Destroy(SaveManager.instance.gameObject);
		Play.Do("tap", "wait 3");
		Assert.Equal("Town1Intro", Play.Scene);
		PlayerMetaData.S_StartLevel(0, 0);
		PlayerMetaData.S_PingWinLevel();
		Assert.Equal(1, PlayerPrefs.GetInt("currLevelIdx"));
	}

	[Fact]
	public void SkillsUnlockByPrerequisiteTownAndLevel()
	{
		Play.Start();
		// special01 is open from the start, while hp and special02 are not.
		Assert.True(SkillProgression.IsSkillUnlocked("special01"));
		Assert.False(SkillProgression.IsSkillUnlocked("hp"));
		Assert.False(SkillProgression.IsSkillUnlocked("special02"));
		SkillProgression.SetSkillLevel("special01", 1);
		PlayerMetaData.playerMetaData.currLevelIdx = 3;
		// With special01 at level 1 and the level index at 3, special02 opens.
		Assert.True(SkillProgression.IsSkillUnlocked("special02"));
		Assert.Equal(5, SkillProgression.GetMaxSkillLvl("special02"));
		// An unknown id has a max level of 0.
		Assert.Equal(0, SkillProgression.GetMaxSkillLvl("unknown"));
	}

	[Fact]
	public void CustomIntegerDictionaryKeepsOneValueAKey()
	{
		CustomIntegerDictionary d = new PlayerMetaSave().intro_town;
		Assert.True(d.Add("a", 1));
		// Add refuses a key that is already there and keeps the first value.
		Assert.False(d.Add("a", 2));
		Assert.Equal(1, d.Get("a"));
		// A missing key gives -1, or the default passed in.
		Assert.Equal(-1, d.Get("b"));
		Assert.Equal(5, d.Get("b", 5));
		// Getting with a default stores the key, so b is now present.
		Assert.True(d.ContainsKey("b"));
		d.Set("a", 3);
		// Keys keep insertion order, and Set changes a value in place.
		Assert.Equal(new[] { "a", "b" }, d.Keys);
		Assert.Equal(3, d.Get("a"));
		Assert.True(d.Delete("a"));
		// Deleting a key that is gone returns false.
		Assert.False(d.Delete("a"));
	}
}
