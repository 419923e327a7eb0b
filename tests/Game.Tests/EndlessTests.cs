using System;
using System.Linq;
using Facebook;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class EndlessTests
{
	static string HiScore => GameObject.Find("HiScore").GetComponent<UnityEngine.UI.Text>().text;
	static EndlessSave Saved => SaveManager.instance.saveData.endlessSave;
	static string Clock(int seconds) => seconds / 60 + ":" + (seconds % 60).ToString("D2");

	/// <summary>From the endless menu into the game through the loading screen.</summary>
	static void StartEndless() => Play.Do("load EndlessMenu", "click StartGame", "wait 3", "click TapToContinue", "run 2");

	/// <summary>Plays (with light attacks, or idle) until the lose screen shows.</summary>
	static void PlayUntilLost(bool fight)
	{
		for (int i = 0; i < 600 && !GameObject.Find("Defeat"); i++) Play.Do(fight ? "key RightControl" : "run 2", "wait 0.5");
		Assert.True(GameObject.Find("Defeat"));
	}

	[Fact]
	public void SignInAtTheTitleLoadsTheCloudSaveAndACombo20ReportsItsAchievement()
	{
		Play.Start();
		Assert.True(Social.localUser.authenticated);
		Saved.HiScore = 42;
		SaveManager.instance.SaveToCloud();
		Play.Restart();   // a new run: sign-in, then the cloud save replaces the fresh data
		Play.Do("load EndlessMenu");
		Assert.Equal("42", HiScore);
		Play.Do("click Achievements");
		Assert.Contains(Host.Logs, l => l.Contains("achievements UI") && !l.Contains("not signed in"));

		StartEndless();
		for (int i = 0; i < 19; i++) UIComboController.S_IncrementCombo();   // as the player's weapon hits do
		Play.Do("run 1");
		Assert.Empty(PlayGamesPlatform.Achievements);
		UIComboController.S_IncrementCombo();
		Play.Do("run 1");
		Assert.Contains(("ACHIEVEMENT_ID_COMBO_20_B", 100d), PlayGamesPlatform.Achievements);
	}

	[Fact]
	public void EndlessRunTicksTheCrystalIsScoredByTimeRecordedPostedToTheLeaderboardShownInTheMenuAndBragged()
	{
		Play.Start();
		Play.Do("load EndlessMenu");
		Assert.Equal("0", HiScore);
		StartEndless();
		Assert.Equal("EndlessGame", Play.Scene);
		Play.Do("wait 1.5");   // enemies are still on their way: only the ticker has hurt the crystal
		Assert.Equal(199, CrystalController.GetCurrHP());
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<EnemyController>(), e => e.name.StartsWith("Slime"));

		PlayUntilLost(true);
		Assert.True(BaseWaveController.GetWaveNum() >= 1);   // the first wave and its boss were beaten
		int time = EndlessMainMenu.currTime, score = EndlessMainMenu.currScore;
		Assert.Equal(Clock(time), Play.Label("TimeAlive"));
		Assert.Equal(score.ToString(), Play.Label("MissionPoints"));
		Assert.InRange(score, time / 5, time / 5 + 1);   // a fifth of the seconds alive, rounded up
		Assert.Equal((score, time), (Saved.HiScore, Saved.HiScoreTime));
		Play.Do("click Leaderboard");
		Assert.Equal(("LEADERBOARD_ID_ENDLESS", (long)score), PlayGamesPlatform.Scores.Single());
		Assert.Contains("Play Games: leaderboard UI", Host.Logs);

		Play.Do("click Brag");
		Assert.StartsWith("Woohoo! I survived " + Clock(time) + " minutes", FB.Posts.Single().LinkCaption);
		Play.Do("load EndlessMenu");
		Assert.Equal(score.ToString(), HiScore);
	}

	[Fact]
	public void FailedSignInLeavesTheGamePlayable()
	{
		Action fail = () => PlayGamesPlatform.SignInSucceeds = false;
		Host.ResetExtras += fail;
		try { Play.Start(); }
		finally { Host.ResetExtras -= fail; }
		Assert.False(Social.localUser.authenticated);

		StartEndless();
		for (int i = 0; i < 20; i++) UIComboController.S_IncrementCombo();
		PlayUntilLost(false);
		Assert.Empty(PlayGamesPlatform.Achievements);
		Play.Do("load EndlessMenu");
		Assert.Equal(EndlessMainMenu.currScore.ToString(), HiScore);
	}

	[Fact]
	public void BestScoreAndBestTimeAreKeptApart()
	{
		Play.Start();
		Saved.HiScore = 1000;   // a score no short run beats
		StartEndless();
		PlayUntilLost(false);
		Assert.Equal((1000, EndlessMainMenu.currTime), (Saved.HiScore, Saved.HiScoreTime));

		Saved.HiScore = 0;
		Saved.HiScoreTime = 1000;   // now a time no short run beats
		Play.Do("click Retry", "wait 3", "click TapToContinue", "run 2");
		PlayUntilLost(false);
		Assert.Equal((EndlessMainMenu.currScore, 1000), (Saved.HiScore, Saved.HiScoreTime));
	}

	[Fact]
	public void TheRecordGoesToTheCloudAndOnlyABetterScoreReplacesIt()
	{
		Play.Start();
		StartEndless();
		PlayUntilLost(true);
		int best = EndlessMainMenu.currScore;
		Play.Restart();
		Play.Do("load EndlessMenu");
		Assert.Equal(best.ToString(), HiScore);

		PlayerPrefs.DeleteAll();   // a fresh install: the record is in the cloud only
		Play.Restart();
		StartEndless();
		PlayUntilLost(false);
		Assert.True(EndlessMainMenu.currScore < best);
		Play.Do("load EndlessMenu");
		Assert.Equal(best.ToString(), HiScore);
	}

	[Fact]
	public void BragWaitsForALoginAndRunsOnce()
	{
		Play.Start();
		StartEndless();
		PlayUntilLost(false);
		FB.LoginSucceeds = false;
		Play.Do("click Brag");
		Assert.Empty(FB.Posts);

		FB.LoginSucceeds = true;
		EndlessMainMenu.TryLogin();   // the queued brag goes out with the next login
		Assert.Single(FB.Posts);
		EndlessMainMenu.TryLogin();
		Assert.Single(FB.Posts);
		Play.Do("click Brag");   // logged in: straight to the feed
		Assert.Equal(2, FB.Posts.Count);
	}

	[Fact]
	public void EndlessWavesAreMadeUpWithShorterGapsAsTheyGo()
	{
		Play.Start();
		StartEndless();
		EndlessWaveController waves = UnityEngine.Object.FindObjectOfType<EndlessWaveController>();
		Assert.Contains(waves.currWaveData.waveGroup, g => g.mobPrefabs.Any(m => m.name == "Boss"));
		EndlessWaveController.Wave second = null;
		Play.Do("axis Vertical 1", "keydown W", "wait 2.5", "keyup W", "axis Vertical 0");   // to the spawn, where the drops fall
		while (BaseWaveController.GetWaveNum() < 6)   // every enemy falls as it comes
		{
			var foes = UnityEngine.Object.FindObjectsOfType<EnemyController>().Where(e => e.GetLOC().IsAlive()).ToList();
			Play.Do("run 1");   // those just spawned start first
			foreach (EnemyController e in foes) e.GetLOC().Damage(999, Vector3.up, null);
			CrystalController.RecoverHP(5);
			Host.RunSeconds(2f, 0.5f);   // long waves: coarse frames
			if (BaseWaveController.GetWaveNum() == 1) second = waves.currWaveData;
		}
		Assert.Equal(10, second.waveGroup.Length);
		Assert.All(second.waveGroup, g => { Assert.InRange(g.mobPrefabs.Length, 1, 3); Assert.InRange(g.waitNext, 8f, 12f); });
		Assert.Contains(second.waveGroup, g => g.waitNext > 9f);
		Assert.All(waves.currWaveData.waveGroup, g => { Assert.InRange(g.mobPrefabs.Length, 1, 4); Assert.Equal(8f, g.waitNext); });
		Assert.Equal("EndlessGame", Play.Scene);
	}
}
