using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The old grid prototype (jobs 16-19) through the example's "Level1", "Level2" and "GridMenu".</summary>
public class GridTests
{
	// Screen 1280x720: one GUI unit (640 high) is 1.125 pixels; a (0, 60) offset of the 960x640 layout is 67.5 pixels.
	const float Up = 67.5f;
	static GameObject Go(string name) => GameObject.Find(name);
	static T C<T>(string name) where T : Component => Go(name).GetComponent<T>();
	static string F(float v) => v.ToString(CultureInfo.InvariantCulture);
	static void Tap(float x, float y) => Play.Do($"touch 0 {F(x)} {F(y)} began", $"touch 0 {F(x)} {F(y)} ended");
	static void TapAt(string name, float dx = 0f, float dy = 0f) { Vector3 p = Camera.main.WorldToScreenPoint(Go(name).transform.position); Tap(p.x + dx, p.y + dy); }
	static void Level(string scene) { Play.Start(); Play.Do("load " + scene, "run 1"); }
	static SystemLogic Logic => SystemLogic.systemLogic;
	static Vector3 Pos(string name) => Go(name).transform.position;
	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);

	[Fact]
	public void GridPlayerWalksDashesStopsAtWallsAttacksAndUsesSkills()
	{
		Level("Level1");
		Play.Do("key RightAlt", "wait 0.6");
		Near(new Vector3(5.5f, 0f, 3.7f), Pos("Player"));	// dashed forward (+z) up to the wall row, radius 0.3
		Play.Do("keydown D", "axis Horizontal 1", "wait 1.5", "keyup D", "axis Horizontal 0");
		Assert.Equal(6.7f, Pos("Player").x, 3);	// cell 7 is wall
		Play.Do("touch 1 200 200 began", "touch 1 100 200 moved", "wait 1.5", "touch 1 100 200 ended");
		Assert.Equal(4.3f, Pos("Player").x, 3);	// joystick left; the enemy path (2) is a wall for the player

		AnimationManager anim = C<AnimationManager>("Player");
		Animation clips = Go("Player").GetComponent<Animation>();
		Play.Do("key RightControl");
		Assert.True(anim.OnAttack() && clips.IsPlaying("attack1"));
		Play.Do("wait 0.3", "key RightControl");
		Assert.True(clips.IsPlaying("attack2"));	// light follow-up of the hit chain
		Play.Do("wait 0.8", "key RightShift");
		Assert.True(clips.IsPlaying("heavy1"));

		// Skill carousel (right-aligned, centre slot 150 units from the right edge): swipe right brings DashBtn in.
		Play.Do("wait 0.8", "touch 2 1111 135 began", "touch 2 1180 135 moved", "run 1");
		Assert.Equal(Vector2.one, C<GUIQuadObj>("Skill1").Scale);	// the side button wrapping round keeps its size
		Play.Do("touch 2 1180 135 ended", "wait 0.5");
		Assert.Equal(new Vector2(150f, 120f), C<GUIQuadObj>("Skill2").Location);
		Tap(1111f, 135f);
		Assert.True(anim.isDashing);
		RegenMana mp = C<MyPlayer>("Player").mp;
		Assert.True(mp.currentHealth < 50f);
		// The MP bar follows the mana: its centre quad (80 of 100 wide) spans mana 5 to 45.
		Assert.Equal(80f * (mp.currentHealth - 5f) / 40f, C<BarUI>("MPBar").centerBar.Scale.x, 2);
	}

	[Fact]
	public void HealthBarsFollowDamageRegenCeilingAndHealButton()
	{
		Level("Level1");
		LimitedRegenHealth hp = C<MyPlayer>("Player").hp;
		hp.GetDamage(40f);	// health 60, regen ceiling 80
		Assert.Equal(50f, C<BarUI>("HPBar").centerBar.Scale.x, 2);
		Assert.Equal(70f, C<BarUI>("RegenBar").centerBar.Scale.x, 2);
		Assert.Equal(10, C<BarUI>("RegenBar").leftBar.Width);
		Assert.Equal(0, C<BarUI>("HPBar").rightBar.Width);
		Tap(1280f - 40f * 1.125f, 520f * 1.125f);	// RestoreButton heals 30
		Assert.InRange(hp.currentHealth, 90f, 91f);
		Assert.Equal(80f, C<BarUI>("HPBar").centerBar.Scale.x);	// past 90 the right quad takes over
		hp.GetDamage(86f);	// from the right part straight into the left one
		Assert.Equal(0f, C<BarUI>("HPBar").centerBar.Scale.x);
	}

	[Fact]
	public void EnemySwordsHurtThePlayerWhoseLightAttacksKillTheFirstWave()
	{
		Level("Level1");
		LimitedRegenHealth hp = C<MyPlayer>("Player").hp;
		for (int i = 0; i < 300 && hp.currentHealth == 100f; i++) Play.Do("run 1");
		Assert.InRange(hp.currentHealth, 90f, 90.1f);	// the first enemy's sword (10) turns the player to it
		Assert.Equal(95f, hp.GetMaxRegen());	// the regen ceiling loses half the damage
		Enemy[] wave = Logic.enemyList.ToArray();
		Assert.Equal(2, wave.Length);
		wave[1].animate.Hit(Pos("Player"));
		Play.Do("run 3");
		wave[1].hp.GetDamage(30f);	// killed, as by a tower's shot, while the hit clip plays
		Play.Do("run 5");
		Assert.Equal(CharacterState.Die, wave[1].animate.GetState());	// the die clip is not cut off
		HashSet<float> seen = new HashSet<float>();
		for (int i = 0; i < 20; i++) { Play.Do("key RightControl", "wait 0.3"); if (wave[0]) seen.Add(wave[0].hp.currentHealth); }
		Assert.Contains(20f, seen);	// a swing takes 10 once, not at every step
		Assert.True(wave.All(e => e == null));	// killed without a tower
		Play.Do("wait 2");
		Assert.True(hp.currentHealth < 100f && hp.currentHealth == hp.GetMaxRegen());
		Tap(1280f - 40f * 1.125f, 520f * 1.125f);	// RestoreButton heals 30
		Assert.Equal(100f, hp.currentHealth);
	}

	[Fact]
	public void GridPlayerLeftToTheBossDiesAndComesBackAfterRespawnDuration()
	{
		Level("Level2");
		MyPlayer player = C<MyPlayer>("Player");
		for (int i = 0; i < 900 && !player.animate.OnDeath(); i++) Play.Do("run 1");
		Assert.Equal(0f, player.hp.currentHealth);
		Play.Do("wait 3.5");	// the die clip (1 s), then respawnDuration (3 s)
		Assert.True(player.animate.OnDeath());
		Play.Do("wait 1");
		Assert.False(player.animate.OnDeath());
		Assert.Equal(100f, player.hp.currentHealth);

		Level("Level2");
		player = C<MyPlayer>("Player");
		Play.Do("wait 1.5");
		Tap(1111f, 135f);	// AttackSkill in the carousel's centre, then a hit cuts it short
		player.animate.Hit(Pos("Boss"));
		Play.Do("wait 1", "key RightControl");
		for (int i = 0; i < 60 && player.animate.OnAttack(); i++) Play.Do("run 1");
		Assert.False(player.animate.OnStun());	// the light attack after it ends by itself, before the boss's next hit
	}

	[Fact]
	public void EnemiesPatrolThePathHeadForTheCrystalShootAndArePushedApart()
	{
		Level("Level1");
		Play.Do("keydown S", "axis Horizontal -1", "axis Vertical -1", "wait 1", "keyup S", "axis Horizontal 0", "axis Vertical 0");
		Near(new Vector3(4.3f, 0f, 1.3f), Pos("Player"));	// out of the enemies' sight
		Play.Do("wait 1.5");
		Enemy first = Logic.enemyList.Single();
		Assert.Contains(first.collision, C<CollisionManager>("CollisionManager").enemyCollider);
		Play.Do("wait 2");
		Assert.Equal(2.5f, first.transform.position.z, 3);	// along the path row
		Assert.InRange(first.transform.position.x, 2f, 4f);
		bool shot = false;
		for (int i = 0; i < 300 && !shot; i++) { Play.Do("run 1"); shot = Go("EnemyShot(Clone)") != null; }
		Assert.True(shot);
		Assert.InRange(Vector3.Distance(first.transform.position, Pos("Crystal")), 0.85f, 0.95f);	// attack range + crystal radius
		Play.Do("wait 0.5");
		Near(Pos("Crystal"), Pos("HitSpark(Clone)"));	// the shot lands on the crystal
		Play.Do("wait 4");
		Enemy second = Logic.enemyList[1];
		Vector3 a = first.transform.position, b = second.transform.position;
		Assert.True(Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z)) >= 0.5f);	// radii 0.3 + 0.3, less one frame's step
		Assert.Equal("Level1", Play.Scene);	// nothing kills them without towers
	}

	[Fact]
	public void StandsSellTowersForGoldThatUpgradeSellAndFire()
	{
		Level("Level1");
		Assert.Contains("text: 100", Program.State());
		TapAt("Stand1");
		TapAt("Stand1", 0f, Up);	// the build menu's tower button over the stand
		Assert.Equal(40f, Logic.gold);
		Tower tower = Logic.towerList.Single();
		Assert.True(C<TowerStand>("Stand1").OnUse());
		TapAt("Stand2");
		TapAt("Stand2", 0f, Up);
		Assert.Single(Logic.towerList);	// 40 gold is short of 60
		Assert.False(C<TowerStand>("Stand2").OnUse());

		TapAt("Stand1");
		TapAt("Stand1", 80f, Up);	// upgrade for 30
		Assert.Equal(10f, Logic.gold);
		Assert.Equal(2, tower.GetLevel());
		Assert.Equal(15f, tower.attackDamage);
		Assert.Contains("text: 10", Program.State());

		Play.Do("wait 2.5");
		Enemy enemy = Logic.enemyList.Single();
		Play.Do("wait 1.5");
		Assert.True(enemy.hp.currentHealth < 30f);
		Play.Do("wait 2");
		Assert.True(enemy == null);	// killed, died and left the list
		Assert.Empty(Logic.enemyList);

		TapAt("Stand1");
		TapAt("Stand1", 80f, -Up);	// sell for half of 60 + 30
		Assert.Equal(55f, Logic.gold);
		Assert.True(tower == null);
		Assert.False(C<TowerStand>("Stand1").OnUse());
	}

	[Fact]
	public void WavesSpawnInOrderAndTheLastOneLoadsDemoCut()
	{
		Level("Level1");
		Logic.gold = 120f;
		TapAt("Stand1"); TapAt("Stand1", 0f, Up);
		TapAt("Stand2"); TapAt("Stand2", 0f, Up);
		List<string> spawned = new List<string>();
		HashSet<Enemy> seen = new HashSet<Enemy>();
		for (int i = 0; i < 900 && Play.Scene == "Level1"; i++)
		{
			Play.Do("run 1");
			foreach (Enemy e in Logic.enemyList.Where(e => seen.Add(e)))
				spawned.Add(e.name + " " + e.transform.position.x.ToString("0", CultureInfo.InvariantCulture));
		}
		// Wave 1: two at node 0 (x 0.5); wave 2: one at node 1 (x 1.5), then the boss at node 0.
		Assert.Equal(new[] { "Enemy(Clone) 1", "Enemy(Clone) 1", "Enemy(Clone) 2", "Boss(Clone) 1" }, spawned);
		Assert.Equal("DemoCut", Play.Scene);
	}

	[Fact]
	public void MenuQuestPicksTheBossLevelWhoseDeathLoadsBossDie()
	{
		Level("GridMenu");
		Tap(60f * 1.125f, 60f * 1.125f);	// QuestButton
		Assert.True(C<GUIQuadObj>("QuestPanel").Visible);
		Assert.False(C<LoadSceneButton>("BackButton").CheckPress(0, new Vector2(60f, 600f)));	// hidden while the quest is open
		float nextX = 640f + 200f * 1.125f, y = 320f * 1.125f;
		Tap(nextX, y); Tap(nextX, y);
		Assert.Equal(2, C<SelectLevelButton>("AcceptButton").lv);	// clamped to maxLv
		Tap(1280f - 120f * 1.125f, 500f * 1.125f);	// SkillsTab
		Assert.False(C<GUIQuadObj>("ItemsPanel").Visible);
		Assert.True(C<GUIQuadObj>("SkillsPanel").Visible);
		Tap(640f, 180f * 1.125f);	// Accept
		Play.Do("run 1");
		Assert.Equal("Level2", Play.Scene);

		Tap(1280f - 40f * 1.125f, 600f * 1.125f);	// pause
		Assert.Equal(0f, Time.timeScale);
		Assert.True(C<GUIQuadObj>("QuitButton").Visible);
		Tap(1280f - 40f * 1.125f, 600f * 1.125f);
		Assert.Equal(1f, Time.timeScale);

		TapAt("Stand1"); TapAt("Stand1", 0f, Up);
		Play.Do("wait 8");
		Assert.Equal("BossDie", Play.Scene);
		Tap(640f, 100f * 1.125f);	// Continue
		Play.Do("run 1");
		Assert.Equal("GridMenu", Play.Scene);
	}

	[Fact]
	public void GridCellRulesClampThePlayerOnFloorAndEnemiesOffWalls()
	{
		Level("Level1");
		GridField field = GridField.gridField;
		Assert.Equal(new Vector2(-1f, 2f), field.GetGrid(new Vector3(-0.5f, 0f, 2.9f)));
		Assert.Equal(0, field.CheckGrid(new Vector2(-1f, 2f), 0, 0));	// off the map is wall
		Assert.Equal(2, field.CheckGrid(new Vector2(0f, 2f), 3, 0));
		Near(new Vector3(3.5f, 0f, 2.5f), field.GetPosition(new Vector2(3f, 2f)));

		Transform player = Go("Player").transform;
		player.position = new Vector3(4.1f, 0f, 2.5f);
		Assert.True(C<MovementController>("Player").CheckFieldBlock());
		Assert.Equal(4.3f, player.position.x, 3);	// a 2 cell blocks the player
		player.position = new Vector3(4.5f, 0f, 1.1f);
		C<MovementController>("Player").CheckFieldBlock();
		Assert.Equal(1.3f, player.position.z, 3);

		Play.Do("wait 2.2");
		EnemyMovement enemy = Logic.enemyList.Single().movement;
		enemy.transform.position = new Vector3(3.9f, 0f, 2.5f);
		Assert.False(enemy.CheckFieldBlock());	// a 1 cell is open to enemies
		enemy.transform.position = new Vector3(2.5f, 0f, 2.9f);
		Assert.True(enemy.CheckFieldBlock());
		Assert.Equal(2.7f, enemy.transform.position.z, 3);

		Level("Level2");	// arena: the player is held within half a cell (3) of the centre
		player = Go("Player").transform;
		player.position = new Vector3(3f, 0f, -1f);
		C<MovementController>("Player").CheckFieldBlock();
		Near(new Vector3(3f, 0f, 0f), player.position);
	}

	[Fact]
	public void GoldIsSpentInWholeUnitsAndRefusedWhenShort()
	{
		Level("Level1");
		Logic.gold = 10f;
		Assert.False(Logic.SpendGold(11f));
		Assert.True(Logic.SpendGold(10.9f));	// the fraction is dropped
		Assert.Equal(0f, Logic.gold);
	}

	[Fact]
	public void ButtonHitAreasFollowLeftRightAndCentreAlignment()
	{
		Level("GridMenu");
		float width = 1280f * 640f / 720f;
		Button back = C<Button>("BackButton"), shop = C<Button>("ShopButton"), accept = C<Button>("AcceptButton");
		Assert.True(back.CheckPress(3, new Vector2(21f, 571f)) && back.CheckPress(3, new Vector2(99f, 629f)));	// left: 80x60 around (60, 600)
		Assert.False(back.CheckPress(3, new Vector2(101f, 600f)));
		Assert.True(shop.CheckPress(4, new Vector2(width - 60f, 60f)));	// right: 60 units from the right edge
		Assert.False(shop.CheckPress(4, new Vector2(60f, 60f)));
		Assert.True(accept.CheckPress(5, new Vector2(width / 2f + 59f, 180f)));	// centre: from the middle, 120 wide
		Assert.False(accept.CheckPress(5, new Vector2(width / 2f + 61f, 180f)));
		Assert.Equal(5, accept.GetTouchID());
	}
}
