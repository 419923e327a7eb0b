using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Endless mode: "EndlessMenu" shows the saved high score and starts "EndlessGame", a level (see
/// Level) whose waves never end while the crystal ticks down; its lose screen shows the time alive
/// and score and brags on Facebook. Nothing in the game names the menu: it is opened with
/// `load EndlessMenu`.
/// </summary>
public static partial class Scenes
{
	public const string EndlessGame = "EndlessGame";

	static partial void RegisterEndlessScenes()
	{
		Host.RegisterScene("EndlessMenu", EndlessMenu);
		Host.RegisterScene(EndlessGame, () => Level(EndlessGame));
	}

	static void EndlessMenu()
	{
		Transform ui = Obj("UI Root").transform;
		EndlessMainMenu menu = Add<EndlessMainMenu>(Obj("EndlessMainMenu", ui), m => m.hiScore = Add<Text>(Obj("HiScore", ui)));
		GoogleService service = Add<GoogleService>(Obj("GoogleService", ui), g => { g.firebaseString = "EndlessMenu"; g.endlessMainMenu = menu; });
		Button("StartGame", ui, menu, "OnStartGame", "Start");
		Button("Buy", ui, menu, "OnBuyBtn", "Buy the full game");
		Button("Achievements", ui, service, "showAhievementUI");
	}

	/// <summary>The endless parts of "EndlessGame", called by Level in place of WaveController's waves.</summary>
	static void EndlessLevel(LevelParts l, SpawnArea spawn)
	{
		Add<EndlessWaveController>(Obj("EndlessWaveController", l.root.transform), w =>
		{
			w.timeBetweenWaves = 3f;
			w.spawnAreas = new[] { spawn };
			w.mobPool = new[] { l.enemyPrefab, l.enemyPrefab, l.bossPrefab };
			// The first wave comes from here; the controller makes up every later one.
			w.currWaveData = new EndlessWaveController.Wave { waveGroup = new[] { EndlessGroup(2f, spawn, l.enemyPrefab), EndlessGroup(2f, spawn, l.enemyPrefab), EndlessGroup(0f, spawn, l.bossPrefab) } };
		});
		l.crystal.GetComponent<LivingObjectController>().hp = 200;   // the ticker drains it in a few minutes
		Add<EndlessCrystalTicker>(l.crystal, t => { t.damage = 1; t.interval = 1f; });

		// Combo achievements (20, 50, 100, 150 hits): reaching a tier that has one above it reports.
		Transform combo = l.combo.comboGOGroup.transform;
		l.combo.googleService = l.google;
		l.combo.comboTexts = l.combo.comboTexts.Concat(new[] { ("Awesome", 20), ("Superb", 50), ("Legend", 100), ("Godlike", 150), ("Unreal", 200) }
			.Select(c => ComboTier(c.Item1, c.Item2, combo))).ToArray();

		// The lose screen (endless has no win): time alive, a brag and the score to the leaderboard
		// beside the level's Retry.
		EndScreenController e = l.endScreen;
		e.timeAlive = Label("TimeAlive", e.transform);
		l.google.LeaderBoardId = "LEADERBOARD_ID_ENDLESS";
		e.loseGOs = new[] { Button("Brag", e.transform, e, "OnBrag").gameObject, Button("Leaderboard", e.transform, e, "UpdateScore").gameObject };
	}

	static EndlessWaveController.WaveGroup EndlessGroup(float waitNext, SpawnArea area, params GameObject[] mobs) =>
		new EndlessWaveController.WaveGroup { waitNext = waitNext, spawnArea = area, mobPrefabs = mobs };
}
