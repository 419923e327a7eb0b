/*
 * Plays the first level and checks core play: movement and camera, light and special attacks,
 * enemy behaviour, pickups, winning and losing with the end-screen score, and the crystal's HP and
 * exit mode. The rules section calls damage, status-effect, move-set, wave and score methods
 * directly and checks exact numbers. Each test begins with Play.Start, so statics and stored data
 * are fresh; Skill is called between Play.Start and the level load, as the tests do, so the level
 * starts with the skill bought.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static LivingObjectController PlayerLoc => PlayerController.GetLOC();
	static Vector3 PlayerPos => GameObject.Find("Player").transform.position;
	/// <summary>
	/// Queried again on each use, so dead enemies drop out.
	/// </summary>
	static EnemyController[] Enemies => Object.FindObjectsOfType<EnemyController>();

	static void Level() { Play.Start(); Play.Do("load inGameLv1"); }

	/// <summary>A skill bought beforehand (the town's purse and save data come first).</summary>
	static void Skill(string id, int level) { PlayerMetaData.GetCoins(); SkillProgression.SetSkillLevel(id, level); }

	/// <summary>Light attacks every half second for a while.</summary>
	static void Fight(int swings) { for (int i = 0; i < swings; i++) Play.Do("key RightControl", "wait 0.5"); }

	/// <summary>
	/// Builds one attack effect of any kind by taking the one GenerateKBHitstun returns and
	/// overwriting its kind and value, so only the duration comes from the generator.
	/// </summary>
	static AtkEffects Effect(AtkEffects.EFFECT kind, float duration, float value = 0f)
	{
		AtkEffects e = AtkEffects.GenerateKBHitstun(duration, value)[0];
		e.effect = kind; e.value = value;
		return e;
	}

	[Fact]
	public void PlayerWalksByKeysAndByPanAndTheCameraFollows()
	{
		Level();
		Vector3 start = PlayerPos;
		// Horizontal axis 1 with D held for 1 s should move the player about one unit right.
		Play.Do("axis Horizontal 1", "keydown D", "wait 1", "keyup D", "axis Horizontal 0");
		Assert.InRange(PlayerPos.x - start.x, 0.8f, 1.1f);
		// The player turns to face +x.
		Assert.True(GameObject.Find("Player").transform.forward.x > 0.5f);
		// The camera keeps the player's x to two decimals.
		Assert.Equal(PlayerPos.x, Camera.main.transform.position.x, 2);

		Play.Do("axis Vertical 1", "wait 1");
		Assert.Equal(start.z, PlayerPos.z, 2);   // axes count only while a key is held

		// A touch dragged 60 pixels up pans the player along +z at about the same rate.
		Play.Do("axis Vertical 0", "touch 1 400 200 began", "touch 1 400 260 moved", "wait 1");
		Assert.InRange(PlayerPos.z - start.z, 0.8f, 1.1f);
		Play.Do("touch 1 400 260 ended", "run 2");
		// Once the touch ends and frames have run, the position must hold: no drift after the pan
		// stops.
		float z = PlayerPos.z;
		Play.Do("wait 0.5");
		Assert.Equal(z, PlayerPos.z, 3);
	}

	[Fact]
	public void LightAttacksHitEnemiesWithNumbersCombosAndCrunch()
	{
		Level();
		Play.Do("wait 2");
		// The enemy with the lowest z is the one expected to take the first swing.
		EnemyController first = Enemies.OrderBy(e => e.transform.position.z).First();
		Play.Do("key RightControl", "run 10");
		Assert.Equal(25 - 8, first.GetLOC().GetCurrentHp());   // 1 x atk 10, less defence 2
		// The damage number 8 shows as a HUD text entry.
		Assert.Contains(Object.FindObjectsOfType<HUDText>(), h => h.entries.Any(e => e.text == "8"));
		Assert.Equal("1", Play.Label("ComboCount"));
		// A raised shake counter shows the hit shook the camera.
		Assert.True(ThinksquirrelSoftware.Utilities.CameraShake.ShakeCount > 0);
		Assert.True(Time.timeScale < 1f);   // crunchy time
		Play.Do("run 20");
		// After 20 more frames the slow-down has worn off.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SpecialOfTheBoughtSkillKillsAnEnemyInOneBlow()
	{
		Play.Start();
		// Bought after Start and before the load, so the level starts with it.
		Skill("special01", 1);
		Play.Do("load inGameLv1", "wait 2");
		Play.Do("key Return", "wait 1");
		Assert.Equal(1, PlayerController.GetKills());   // 3 x atk 10 magic against 25 HP
		// The current action plays the special01 animation.
		Assert.Equal("special01", PlayerController.GetCurrAct().animation);
	}

	[Fact]
	public void EnemiesFollowWaypointsAttackTheCrystalAndTurnOnThePlayerWhenHit()
	{
		Level();
		Play.Do("wait 1");
		EnemyController slime = Enemies.Single();
		// At first the single slime heads for the crystal along its waypoints.
		Assert.Equal(EnemyController.ENEMYSTATE.ASSAULTCRYSTAL, slime.currState);
		Assert.True(slime.HasWaypoint());
		Play.Do("wait 1.5");
		// After 1.5 s more its waypoints are used up.
		Assert.False(slime.HasWaypoint());

		// A hit from the player turns it to chase or attack the player.
		Play.Do("key RightControl", "wait 2");
		Assert.Contains(slime.currState, new[] { EnemyController.ENEMYSTATE.CHASEPLAYER, EnemyController.ENEMYSTATE.ATKTARGET });
		Assert.True(PlayerLoc.GetCurrentHp() < PlayerLoc.GetMaxHp());
		Assert.True(CrystalController.GetCurrHP() < CrystalController.GetMaxHP());   // the other slime
	}

	[Fact]
	public void EnemiesKiteAwayFromATooCloseTargetAndAttackWithTheDefaultMove()
	{
		Level();
		Play.Do("wait 1");
		EnemyController slime = Enemies.Single();
		// A kite range of 1.5 makes the slime back away from a target closer than that.
		slime.kiteRange = 1.5f;
		Vector3 crystal = GameObject.Find("Crystal").transform.position;
		// Up to 300 frames to reach the kite state; the loop ends as soon as it does.
		for (int i = 0; i < 300 && slime.currState != EnemyController.ENEMYSTATE.KITETARGET; i++) Play.Do("run 1");
		float far = 0f;
		// Over 30 more frames the largest distance to the crystal is kept, and it must pass 1.4.
		for (int i = 0; i < 30; i++) { Play.Do("run 1"); far = Mathf.Max(far, Vector3.Distance(slime.transform.position, crystal)); }
		Assert.True(far > 1.4f);

		Level();
		// The first wave's slime prefab loses its attack list, so any damage to the crystal must
		// come from the default move.
		GameObject.Find("WaveController").GetComponent<WaveController>().waves[0].waveGroup[0].mobPrefabs[0].GetComponent<EnemyController>().enemyattacks = new EnemyController.Attacks[0];
		Play.Do("wait 6");
		Assert.True(CrystalController.GetCurrHP() < CrystalController.GetMaxHP());
	}

	[Fact]
	public void KilledEnemiesDropPickupsThatReachThePlayer()
	{
		Level();
		Play.Do("wait 2");
		Fight(10);
		Assert.True(PlayerController.GetKills() >= 1);
		// Each kill gives 5 souls, so 2 kills show "10".
		Assert.Equal((5 * PlayerController.GetKills()).ToString(), Play.Label("Souls"));
		Assert.Equal(10 * PlayerController.GetKills(), PlayerLoc.GetCurrentMp());   // max MP 100 from the stats
		// No soul pickup is left in the scene: they have reached the player.
		Assert.DoesNotContain(Object.FindObjectsOfType<PickupController>(), p => p.type == PickupController.TYPE.SOUL);
	}

	[Fact]
	public void ClearingAllWavesWinsAndTheEndScreenShowsTheScore()
	{
		Level();
		PlayerLoc.statMods.atk = 10f;   // one blow kills
		Play.Do("wait 2");
		// Thirty swings with one-blow kills clear every wave.
		Fight(30);
		Assert.True(GameController.GetHasWin());
		Assert.Equal("Victory", Play.Label("Victory"));
		Assert.Null(GameObject.Find("Defeat"));
		Assert.Equal("3", Play.Label("KillCount"));
		Assert.Equal(PlayerController.GetSPCollected().ToString(), Play.Label("SoulsCollected"));
		Assert.Equal(PlayerLoc.GetCurrentHp().ToString(), Play.Label("HPRemaining"));
		Assert.Equal(CrystalController.GetCurrHP().ToString(), Play.Label("MissionPoints"));   // x 20 x range 0.05
		// The end screen stops time.
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void CrystalOrPlayerDyingLoses()
	{
		Level();
		// Left alone for 20 s the slimes bring the crystal to 0.
		Play.Do("wait 20");
		Assert.Equal(0, CrystalController.GetCurrHP());
		Assert.Equal("Defeat", Play.Label("Defeat"));
		// A destroyed crystal scores nothing.
		Assert.Equal("0", Play.Label("MissionPoints"));
		// A defeat offers no Continue button.
		Assert.Null(GameObject.Find("Continue"));

		Level();
		// 1000 damage kills the player outright.
		PlayerLoc.Damage(1000, Vector3.zero, null);
		Play.Do("wait 4");
		Assert.False(GameController.GetHasWin());
		Assert.Equal("0", Play.Label("HPRemaining"));
		Assert.Equal("12", Play.Label("MissionPoints"));   // 60 x 0.2
	}

	[Fact]
	public void CrystalHpScalesWithSkillAndExitModeDrainsIt()
	{
		Play.Start();
		Skill("crystal_hp", 1);
		Play.Do("load inGameLv1");
		Assert.Equal(69, CrystalController.GetMaxHP());   // ceil(60 x 1.15)

		Play.Start();
		Host.LoadScene("inGameLv1");
		// Loaded through Host.LoadScene and switched to exit mode before any wait runs.
		GameObject.Find("Crystal").GetComponent<CrystalController>().crystalType = CrystalController.CRYSTALTYPE.EXITMODE;
		Play.Do("wait 8");
		// 60 - 58 = 2 for the two slimes that got through.
		Assert.Equal(58, CrystalController.GetCurrHP());   // two slimes got through
		Assert.Empty(Enemies);
		Assert.Equal(0, PlayerController.GetKills());
		// Exit mode with a win scores 20 times the exit range: 20 x 0.05 = 1.
		Assert.Equal(20f * 0.05f, CrystalController.GetCrystalScoreMod(true));
	}

	// ---- rules ----

	[Fact]
	public void DamageTakesDefenceByTypeWithAFloorAndTheReceivedModifier()
	{
		Level();
		LivingObjectController loc = GameObject.Find("Crystal").GetComponent<LivingObjectController>();
		// Physical defence 5, magic defence 50, and damage received x 1.5.
		loc.GetStats().defP = 5; loc.GetStats().defM = 50;
		loc.statMods.dmgReceived = 1.5f;
		int hp = loc.GetCurrentHp();
		// 20 - 5 = 15, x 1.5 = 22.5, rounded up to 23.
		loc.Damage(20, Vector3.zero, null, Attack.ATKTYPE.PHYSICAL);
		Assert.Equal(hp -= 23, loc.GetCurrentHp());   // ceil((20 - 5) x 1.5)
		// 20 - 50 is below the floor, so 1 x 1.5 = 1.5, rounded up to 2.
		loc.Damage(20, Vector3.zero, null, Attack.ATKTYPE.MAGIC);
		Assert.Equal(hp -= 2, loc.GetCurrentHp());    // floor of 1, x 1.5
		loc.Damage(7, Vector3.zero, null);
		Assert.Equal(hp -= 7, loc.GetCurrentHp());    // untyped: as is
		// Invulnerable, the same hit leaves HP unchanged.
		loc.SetInvulnerable(true);
		loc.Damage(7, Vector3.zero, null);
		Assert.Equal(hp, loc.GetCurrentHp());
	}

	[Fact]
	public void HitstunStopsACharacterButNotWhileItAttacks()
	{
		Level();
		LOAnimationController anim = GameObject.Find("Player").GetComponent<LOAnimationController>();
		AtkEffects[] stun = { Effect(AtkEffects.EFFECT.HITSTUN, 0.5f) };
		PlayerLoc.Damage(1, Vector3.zero, stun);
		// Stunned straight after the hit, free to move again after 0.6 s.
		Assert.False(anim.IsCanMove());
		Play.Do("wait 0.6");
		Assert.True(anim.IsCanMove());

		// Started just before the hit, the light attack goes on: the stun does not cut it short.
		Play.Do("key RightControl");
		PlayerLoc.Damage(1, Vector3.zero, stun);
		Assert.Equal("attack1", PlayerController.GetCurrAct().actionId);
		Assert.True(GameObject.Find("Player").GetComponent<Animation>().IsPlaying("attack1"));
		Play.Do("wait 1");   // the swing is over
		PlayerLoc.Damage(1, Vector3.zero, stun);
		Assert.False(anim.IsCanMove());
	}

	[Fact]
	public void AnUnboughtSpecialDoesNothingAndTheDeadTakeNoHits()
	{
		Level();
		// Return asks for a special with none bought, so no action starts.
		Play.Do("wait 2", "key Return", "run 2");
		Assert.Null(PlayerController.GetCurrAct());
		// Nor does any exception get logged.
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));

		// With every enemy dead the swing hits nothing, so no damage number and no combo counter
		// appear.
		foreach (EnemyController e in Enemies) e.GetLOC().Die();
		Play.Do("key RightControl", "run 10");
		Assert.DoesNotContain(Object.FindObjectsOfType<HUDText>(), h => h.entries.Any(e => e.text == "8"));
		Assert.Null(GameObject.Find("ComboCount"));   // no combo
	}

	[Fact]
	public void StatusEffectsLastTheirTimeAndSpareResistersAndTheCrystal()
	{
		Level();
		Play.Do("wait 1");
		LivingObjectController slime = Enemies.Single().GetLOC();
		slime.Damage(1, Vector3.zero, new[] { Effect(AtkEffects.EFFECT.STUN, 0.5f) });
		Play.Do("run 1");
		Assert.True(slime.GetIsStunned());
		Play.Do("wait 0.6");
		// The 0.5 s stun is over after 0.6 s.
		Assert.False(slime.GetIsStunned());
		Vector3 at = slime.transform.position;
		Play.Do("wait 0.3");
		Assert.NotEqual(at, slime.transform.position);   // back on its way to the crystal

		// A Resistance is made without running a constructor, then given full stun resistance
		// (value 1).
		slime.GetStats().resistances = new[] { (Resistance)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Resistance)) };
		slime.GetStats().resistances[0].effect = AtkEffects.EFFECT.STUN; slime.GetStats().resistances[0].value = 1f;
		slime.Damage(1, Vector3.zero, new[] { Effect(AtkEffects.EFFECT.STUN, 0.5f) });
		Play.Do("run 1");
		// Resisted, the stun does not take.
		Assert.False(slime.GetIsStunned());

		// A vanish ends with the slime targetable again; a poison of just under 2 s ticks twice.
		slime.Damage(0, Vector3.zero, new[] { Effect(AtkEffects.EFFECT.VANISH, 0.5f) });
		Play.Do("wait 0.6");
		// After the 0.5 s vanish the slime can be targeted again.
		Assert.True(slime.canTowerTarget);
		int hp = slime.GetCurrentHp();
		slime.Damage(0, Vector3.zero, new[] { Effect(AtkEffects.EFFECT.POISON, 1.98f, 1f) });
		Play.Do("wait 2.5");
		// Within the 2.5 s wait, 1.98 s of poison gives two ticks of 1.
		Assert.Equal(hp - 2, slime.GetCurrentHp());

		LivingObjectController crystal = CrystalController.GetCrystalLOC();
		crystal.Damage(1, Vector3.zero, new[] { Effect(AtkEffects.EFFECT.STUN, 0.5f) });
		Play.Do("run 1");
		// The crystal ignores the stun.
		Assert.False(crystal.GetIsStunned());
	}

	[Fact]
	public void MoveSetChainsCombosAndTakesSpecialsFromSkillLevels()
	{
		Play.Start();
		// The base move set: three light attacks, two heavy, and a dash, in this order.
		MyAction[] actions = SkillProgression.GetActions();
		Assert.Equal(new[] { "attack1", "attack2", "attack3", "Hattack1", "Hattack2", "dash" }, actions.Select(a => a.actionId));
		// Every non-empty follow-up id must name an action in the set, so no combo link points
		// outside it.
		foreach (MyAction a in actions)
			foreach (string next in new[] { a.nextLight, a.nextHeavy, a.nextDash }.Where(n => n != ""))
				Assert.Contains(actions, b => b.actionId == next);
		// Hattack2 deals 1.5 x atk and its second effect knocks back.
		Attack heavy = (Attack)actions.Single(a => a.actionId == "Hattack2");
		Assert.Equal(1.5f, heavy.damage);
		Assert.Equal(AtkEffects.EFFECT.KNOCKBACK, heavy.effects[1].effect);

		// Level 3 of special02 adds a cast action with skill id special02_3 that deals magic
		// damage.
		Skill("special02", 3);
		Attack special = (Attack)SkillProgression.GetActions().Single(a => a.actionId == "cast");
		Assert.Equal("special02_3", special.skillId);
		Assert.Equal(Attack.ATKTYPE.MAGIC, special.atkType);
	}

	[Fact]
	public void WavesAreDoneOnlyAfterTheLastWaveAndItsLastEnemy()
	{
		Level();
		Play.Do("wait 1");
		// The wave index starts at 0.
		Assert.Equal(0, BaseWaveController.GetWaveNum());
		Assert.False(BaseWaveController.GetAllDone());
		foreach (EnemyController e in Enemies) e.GetLOC().Die();
		Play.Do("wait 1");
		// A second round of kills a second later also catches enemies that spawned after the
		// first.
		foreach (EnemyController e in Enemies) e.GetLOC().Die();
		Play.Do("wait 2.5");
		// On wave 1 now, yet not done.
		Assert.Equal(1, BaseWaveController.GetWaveNum());
		Assert.False(BaseWaveController.GetAllDone());
		Play.Do("wait 3");
		// The last wave holds a single boss.
		EnemyController boss = Enemies.Single();
		Assert.Equal("Boss(Clone)", boss.name);
		boss.GetLOC().Die();
		Play.Do("wait 3");
		// Done only after the boss dies, and that wins the level.
		Assert.True(BaseWaveController.GetAllDone());
		Assert.True(GameController.GetHasWin());
	}

	[Fact]
	public void CrystalScoreModifierRewardsWinsAndRangeAndFallsBackWithoutCrystal()
	{
		Level();
		CrystalController crystal = GameObject.Find("Crystal").GetComponent<CrystalController>();
		// A loss scores 0.2.
		Assert.Equal(0.2f, CrystalController.GetCrystalScoreMod(false));
		crystal.crystalType = CrystalController.CRYSTALTYPE.EXITMODE;
		crystal.exitModeRange = 0.1f;
		// A win in exit mode scores 20 x range: 20 x 0.1 = 2.
		Assert.Equal(2f, CrystalController.GetCrystalScoreMod(true));
		Play.Do("load Title");
		// In the Title scene there is no crystal, so the modifier falls back to 1.
		Assert.Equal(1f, CrystalController.GetCrystalScoreMod(true));
	}
}
