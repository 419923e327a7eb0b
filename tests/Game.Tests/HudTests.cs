/*
 * Drives a level through Play's typed commands and checks its in-game interface: tower stands with
 * their build menu, souls, upgrades and sales, end-of-level achievements, the pause menu, life
 * bars, the minimap, the attack carousel and the tutorial dialogs. Each test begins with Level,
 * which starts a fresh run and loads a scene, so no test depends on another's state. The static
 * helpers query live scene objects on every read, so they reflect the moment they are read rather
 * than a snapshot. The tests under the rules heading call game methods directly to pin down costs,
 * targeting, splash damage and dialog order.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class HudTests
{
	/// <summary>
	/// Queried again on every use, so destroyed enemies drop out after a Die and a wait; Single()
	/// calls on it double as a check that exactly one enemy is left.
	/// </summary>
	static EnemyController[] Enemies => Object.FindObjectsOfType<EnemyController>();
	/// <summary>
	/// The stand that Walk(1, 2) from the level start brings the player to, as the first test's
	/// BuildOptions check shows; a missing name makes GetComponent throw on null.
	/// </summary>
	static TowerStandController Stand => GameObject.Find("TowerStandR").GetComponent<TowerStandController>();
	/// <summary>
	/// GameObject.Find returns only active objects, so this also tells a hidden panel from a shown
	/// one.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name) != null;
	/// <summary>
	/// The soul count as a number, read from the player singleton, to set against the same count
	/// shown as text by the Souls label.
	/// </summary>
	static int Souls => PlayerController.playerController.soulPoint;
	/// <summary>
	/// Counts only active minimap icons by their cloned name, so an icon no longer counts once it
	/// is deactivated or destroyed; with the first wave's two slimes this reads 2.
	/// </summary>
	static int EnemyIcons => Object.FindObjectsOfType<UISprite>().Count(s => s.name == "EnemyIcon(Clone)" && s.gameObject.activeInHierarchy);

	/// <summary>
	/// A clean run with a level scene loaded; the default is the first level.
	/// </summary>
	static void Level(string name = "inGameLv1") { Play.Start(); Play.Do("load " + name); }

	/// <summary>Walks along x with the keys for a while.</summary>
	static void Walk(int dir, float seconds) =>
		Play.Do("axis Horizontal " + dir, "keydown " + (dir > 0 ? "D" : "A"), "wait " + seconds, "keyup " + (dir > 0 ? "D" : "A"), "axis Horizontal 0");

	/// <summary>An enemy held still at a spot.</summary>
	static LivingObjectController Hold(EnemyController e, float x, float z)
	{
		// Zero agent speed keeps pathing from pulling the enemy off the spot set below.
		e.GetComponent<NavMeshAgent>().speed = 0f;
		e.transform.position = new Vector3(x, 0f, z);
		// Returns the living-object part that carries HP, damage and targeting, which the tests
		// assert on.
		return e.GetLOC();
	}

	[Fact]
	public void TowerIsBuiltWithSoulsFiresAtEnemiesAndIsUpgradedAndSold()
	{
		Level();
		CrystalController.GetCrystalLOC().SetInvulnerable(true);   // the crystal holds out meanwhile
		Walk(1, 2);
		Assert.True(Shown("BuildOptions"));
		Play.Do("click BuildLight");
		Assert.Equal("0", Play.Label("Souls"));   // refused: not enough souls
		Assert.Equal(0, Stand.transform.childCount);

		PlayerController.playerController.AddSoul(20);
		Play.Do("click BuildLight");
		// The light tower costs 5: 20 added, 15 left.
		Assert.Equal("15", Play.Label("Souls"));
		Assert.False(Shown("BuildOptions"));
		// The scaffold stands first; the finished tower replaces it only after the build time,
		// hence the 2.5 s wait.
		Assert.NotNull(Stand.transform.Find("Scaffold(Clone)"));
		Play.Do("wait 2.5");
		Assert.NotNull(Stand.transform.Find("Tower_light(Clone)"));
		Assert.True(Shown("TowerIcon(Clone)"));

		// Out of the stand's range and back: the menu of a light tower offers its branches.
		Walk(-1, 1); Walk(1, 1);
		// Read just before the click so the check ignores souls that kills have added since.
		int souls = Souls;
		Play.Do("click BuildFire");
		// The fire branch costs 10.
		Assert.Equal(souls - 10, Souls);
		Play.Do("wait 6");
		Assert.NotNull(Stand.transform.Find("Tower_fire1(Clone)"));
		Assert.True(PlayerController.GetKills() >= 1);   // slimes at the crystal are in its range
		Walk(-1, 1); Walk(1, 1);
		// Read again because kills during the six-second wait have added souls.
		souls = Souls;
		Play.Do("click Sell");
		Assert.Equal(souls + 5, Souls);   // half the cost
		// Selling clears the stand, so it reports no active tower and the build menu comes back.
		Assert.False(Stand.IsActiveTower());
		Assert.True(Shown("BuildOptions"));
	}

	[Fact]
	public void AWinWithoutTowersAndEachBuildOfAKindReportTheirAchievements()
	{
		Level();
		PlayerController.GetLOC().statMods.atk = 10f;   // one blow kills
		Play.Do("wait 2");
		// The loop stops once the win flag is set; 30 tries at 0.5 s give up to 15 s of fighting.
		for (int i = 0; i < 30 && !GameController.GetHasWin(); i++) Play.Do("key RightControl", "wait 0.5");
		Play.Do("wait 4", "click Continue");
		// Achievements is read as a list of (id, percent) pairs, and exactly this one must be
		// present.
		Assert.Equal(new[] { ("ACHIEVEMENT_ID_NO_TOWER", 100d) }, PlayGamesPlatform.Achievements);

		// Each tap on a build button counts toward its kind: its onClick list runs even when, as
		// here, the build is refused for want of souls.
		Level();
		Walk(1, 2);
		for (int i = 0; i < 29; i++) Play.Do("click BuildLight");
		// Empty after 29 taps: the earlier run's report does not carry into this run, and the
		// light count is still short of the 30 in the id.
		Assert.Empty(PlayGamesPlatform.Achievements);
		// The thirtieth tap reaches the count and reports the light achievement once.
		Play.Do("click BuildLight");
		Assert.Equal(new[] { ("ACHIEVEMENT_ID_LIGHT_30", 100d) }, PlayGamesPlatform.Achievements);
	}

	[Fact]
	public void PauseStopsTimeResumeGoesOnRetryReloadsAndQuitGoesToTown()
	{
		Level();
		// The frames run after the click let the pause take effect before timeScale is read.
		Play.Do("wait 1", "click PauseButton", "run 10");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("ResumeButton").GetComponent<UILabel>().isVisible);
		// Timer text and slime position are taken while paused; the further wait must change
		// neither.
		string time = Play.Label("Time");
		Transform slime = Enemies.Single().transform;
		Vector3 at = slime.position;
		Play.Do("wait 1");
		Assert.Equal(time, Play.Label("Time"));
		Assert.Equal(at, slime.position);

		Play.Do("click ResumeButton", "run 10");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameObject.Find("ResumeButton").GetComponent<UILabel>().isVisible);
		Play.Do("wait 1");
		// After resume the same slime moves on, so its position now differs.
		Assert.NotEqual(at, slime.position);

		// Retry goes through the loading scene, which waits for TapToContinue before opening the
		// level again.
		Play.Do("click PauseButton", "click RetryButton", "wait 3");
		Assert.Equal("SceneLoader", Play.Scene);
		Play.Do("click TapToContinue", "run 2");
		Assert.Equal("inGameLv1", Play.Scene);
		// The reloaded level runs at normal speed with its timer back at 0:00, so the pause's
		// timeScale of 0 does not carry over.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("0:00", Play.Label("Time"));

		// Quit takes the same loader path but ends in the town scene.
		Play.Do("click PauseButton", "click QuitButton", "wait 3", "click TapToContinue", "run 2");
		Assert.Equal("Town1", Play.Scene);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LifeBarsFollowHpTheMinimapListsEnemiesAndTheCarouselSlowsTime()
	{
		Level();
		Play.Do("wait 2");
		// Two minimap icons for the first wave's two slimes.
		Assert.Equal(2, EnemyIcons);
		LivingObjectController slime = Hold(Enemies.First(), 3f, 5f);
		LifebarController bar = Object.FindObjectsOfType<LifebarController>().Single(b => b.targetLoc == slime);
		// Untyped damage is taken as is, so 25 HP drops to 15 and the bar should fill 15 / 25 =
		// 0.6.
		slime.Damage(10, Vector3.zero, null);
		// The floating damage text is found by the transform it follows; it must exist right after
		// the hit.
		HUDTextKillerController text = Object.FindObjectsOfType<HUDTextKillerController>().Single(k => k.follow == slime.transform);
		Play.Do("run 2");
		Assert.Equal(15f / 25f, bar.hpBar.fillAmount, 3);
		// The bar sits exactly on the held slime.
		Assert.Equal(slime.transform.position, bar.transform.position);
		Assert.True(bar.dispGO.activeSelf);
		Play.Do("wait 3.2");
		Assert.False(bar.dispGO.activeSelf);   // hidden a while after the last change
		Assert.True(text == null);   // faded, then cleared
		slime.Die();
		Play.Do("wait 3");
		// A destroyed Unity object compares equal to null, so this shows the bar was removed with
		// its dead target; one icon is left for the other slime.
		Assert.True(bar == null);
		Assert.Equal(1, EnemyIcons);
		// The remaining enemies die so the attack and swipe below meet no enemy.
		foreach (EnemyController e in Enemies) e.GetLOC().Die();

		// A swipe on the bottom strip during an attack brings the next button up and slows time;
		// pressing a button brings time back.
		Play.Do("key RightControl", "touch 1 640 60 began", "touch 1 540 60 moved", "run 3", "touch 1 540 60 ended", "run 10");
		// The swipe drags from x 640 to 540 at y 60, 100 pixels along the bottom strip; afterwards
		// the dash button takes input and the heavy one does not.
		Assert.True(GameObject.Find("DashButton").GetComponent<Collider>().enabled);
		Assert.False(GameObject.Find("HeavyButton").GetComponent<Collider>().enabled);
		Assert.True(Time.timeScale < 0.5f);
		Assert.InRange(GameObject.Find("Player").transform.position.x, -0.1f, 0.1f);   // the joystick left the swipe alone
		Play.Do("click DashButton", "wait 1");
		// One second after the press, time is nearly back to 1; it is exactly 1 only once the ease
		// has ended.
		Assert.True(Time.timeScale > 0.99f);
		Play.Do("wait 2");
		Assert.Equal(1f, Time.timeScale);   // the ease back ends on normal speed
	}

	[Fact]
	public void DialogOnItsTriggerPausesPagesAndCloses()
	{
		// The second level has a dialog triggered by the first kill and one enemy at the start.
		Level("inGameLv2");
		Play.Do("wait 1");
		Assert.False(Shown("FirstKillDialog(Clone)"));
		Enemies.Single().GetLOC().Die();
		Play.Do("run 2");
		// The dialog stops time while it is up.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("First blood!", Play.Label("Page1"));
		Play.Do("click DialogNext");
		// Each DialogNext replaces the page, so Page1 is gone when Page2 shows.
		Assert.False(Shown("Page1"));
		Assert.Equal("Kills drop souls: spend them on towers.", Play.Label("Page2"));
		// Next on the last page closes the dialog and restores normal speed.
		Play.Do("click DialogNext", "run 2");
		Assert.False(Shown("FirstKillDialog(Clone)"));
		Assert.Equal(1f, Time.timeScale);
	}

	// ---- rules ----

	[Fact]
	public void BuildIsPaidOnceAndSellingRefundsHalfTheCost()
	{
		Level();
		// 12 souls: enough for one nature tower at 5.
		PlayerController.playerController.AddSoul(12);
		Stand.BuildTower("nature");
		Play.Do("run 1");
		Stand.BuildTower("water");   // a second tap while it builds
		// Only the first build is paid, 12 - 5 = 7, so the tap during construction is ignored.
		Assert.Equal(7, Souls);
		Assert.False(Stand.IsActiveTower());
		// The built-tower count rises only once the scaffold finishes.
		Assert.Equal(0, TowerStandController.GetBuildTowerNum());
		Play.Do("wait 2.5");
		Assert.Equal(1, TowerStandController.GetBuildTowerNum());
		Stand.BuildTower("nature1");   // no such tower
		Stand.BuildTower("plant1");    // costs 10: refused
		Assert.Equal(7, Souls);
		Stand.SellTower();
		// The refund of half of 5 comes out as 3 here: 7 + 3 = 10.
		Assert.Equal(10, Souls);
		Assert.Equal(0, TowerStandController.GetBuildTowerNum());
		Play.Do("run 1");
		Assert.Null(Stand.GetComponentInChildren<TowerController>());

		// 10 + 5 = 15, the exact price of the upgrade to plant2.
		PlayerController.playerController.AddSoul(5);
		// The build menu is opened directly as for a plant1 on this stand, though none was built.
		BuildTowerUI.ShowButtons(Stand.transform, "plant1");
		BuildTowerUI.buildTowerUI.ClickUpgrade();   // "plant1" upgrades to "plant2", for 15
		Play.Do("wait 2.5");
		// 15 - 15 = 0.
		Assert.Equal(0, Souls);
		Assert.NotNull(Stand.transform.Find("Tower_plant2(Clone)"));
	}

	[Fact]
	public void TowerAimsAtTheNearestEnemyItMayTarget()
	{
		Level();
		Play.Do("wait 2");
		// near is held at (4.5, 2) and far at (2.5, 5); the tower must pick near as the nearer
		// one.
		LivingObjectController near = Hold(Enemies[0], 4.5f, 2f), far = Hold(Enemies[1], 2.5f, 5f);
		// Exactly the light tower's price.
		PlayerController.playerController.AddSoul(5);
		Stand.BuildTower("light");
		Play.Do("wait 3.5");
		Assert.Equal(25 - 9, near.GetCurrentHp());   // 10 x 1.1 (tower_light), less defence 2
		Assert.Equal(25, far.GetCurrentHp());
		// With far marked untargetable, it takes no damage even after near is gone.
		far.canTowerTarget = false;
		Play.Do("wait 4");
		Assert.False(near.IsAlive());   // kept as the target until it died
		Assert.Equal(25, far.GetCurrentHp());
		// Targetable again, far is the only live enemy and gets hit.
		far.canTowerTarget = true;
		Play.Do("wait 2");
		Assert.True(far.GetCurrentHp() < 25);
	}

	[Fact]
	public void SplashBurstHitsEveryEnemyNearTheImpactOnce()
	{
		Level();
		Play.Do("wait 2");
		// Two slimes 0.8 apart at z 8; the shot starts at z 5 and is sent along +z toward them.
		LivingObjectController hit = Hold(Enemies[0], 6f, 8f), beside = Hold(Enemies[1], 6.8f, 8f);
		// The nature tower's projectile prefab is spawned by hand so that the hit and its damage
		// are set by the test.
		GameObject seed = TowerData.GetTower("nature").GetComponent<TowerController>().projectileGO;
		ProjectileController shot = ((GameObject)Object.Instantiate(seed, new Vector3(6f, 0.5f, 5f), Quaternion.identity)).GetComponent<ProjectileController>();
		// 10 physical damage less defence 2 gives 8 per hit.
		shot.SetDamage(10f, new AtkEffects[0], Attack.ATKTYPE.PHYSICAL);
		shot.SetTag("Player");
		shot.SetSpeed(1f, Vector3.forward);
		Play.Do("wait 1");
		// The struck slime takes the shot and the burst, 8 each, 25 - 16 = 9; the one beside it
		// takes only the burst.
		Assert.Equal(25 - 8 - 8, hit.GetCurrentHp());   // the shot, then the burst
		Assert.Equal(25 - 8, beside.GetCurrentHp());
	}

	[Fact]
	public void DialogsFireOnePerStepInTriggerOrderAndTheAllWavesOneWaitsForTheEnd()
	{
		Level("inGameLv2");
		Play.Do("wait 1");
		Assert.Equal(1f, Time.timeScale);   // the "all waves done" dialog waits
		// 31 damage on the crystal and every enemy killed make the low-crystal and first-kill
		// triggers hold in the same step.
		CrystalController.GetCrystalLOC().Damage(31, Vector3.zero, null);
		foreach (EnemyController e in Enemies) e.GetLOC().Die();
		Host.Frame(Time.fixedDeltaTime);   // one step: one dialog
		Play.Do("run 1");
		Assert.True(Shown("CrystalLowDialog(Clone)"));   // crystal HP is checked before kills
		Assert.False(Shown("FirstKillDialog(Clone)"));
		Play.Do("click DialogNext", "run 2");
		// Closing the first dialog lets the next pending one show.
		Assert.True(Shown("FirstKillDialog(Clone)"));
		// Two Next clicks page through the two-page first-kill dialog.
		Play.Do("click DialogNext", "click DialogNext", "wait 1");
		foreach (EnemyController e in Enemies) e.GetLOC().Die();
		Play.Do("wait 3");
		// The boss-wave dialog shows once the earlier wave is cleared.
		Assert.True(Shown("BossWaveDialog(Clone)"));
		Play.Do("click DialogNext", "wait 3");
		Enemies.Single().GetLOC().Die();
		Play.Do("wait 3");
		Assert.True(Shown("AllDoneDialog(Clone)"));
		// The win flag is already set while the last dialog is up.
		Assert.True(GameController.GetHasWin());
		Play.Do("wait 4");
		Assert.False(Shown("Victory"));   // the win panel waits for the dialog
		Play.Do("click DialogNext", "wait 4");
		Assert.True(Shown("Victory"));
	}
}
