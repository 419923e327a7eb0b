using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// The HUD area of the level scenes: two tower stands with the build menu and the tower table, the
/// pause menu, the minimap, the action buttons as a swipeable carousel, and, from the second level
/// on, story dialogs on wave, crystal-HP and kill triggers.
/// </summary>
public static partial class Scenes
{
	/// <summary>Tower lines: a base tower (its power from the skill) with two branches, each of which
	/// upgrades once ("fire1" to "fire2"). Nature towers' shots burst on impact. Their build buttons
	/// also count the tower toward its kind (GoogleService "lightAdd") and mark its tier built
	/// ("bLightTower" 1 for the base tower, 2 for a branch).</summary>
	static readonly (string id, string click, string skill, bool splash, string built, (string id, string click)[] branches)[] towerLines =
	{
		("light", "ClickLight", "tower_light", false, "bLightTower", new[] { ("fire", "ClickFire"), ("thunder", "ClickThunder") }),
		("nature", "ClickNature", "tower_nature", true, "bnatureTower", new[] { ("plant", "ClickPlant"), ("rock", "ClickRock") }),
		("water", "ClickWater", "tower_water", false, "bwaterTower", new[] { ("steam", "ClickWater2"), ("ice", "ClickIce") }),
	};

	static partial void LevelExtras(LevelParts level)
	{
		Transform ui = level.uiRoot.transform;
		Towers(level.root.transform, ui, level.google);
		PauseMenu(ui, level.ui);
		Add<MinimapController>(Obj("Minimap", ui), m =>
		{
			m.monsterIcon = Icon("EnemyIcon"); m.playerIcon = Icon("PlayerIcon"); m.crystalIcon = Icon("CrystalIcon");
			m.towerIcon = Icon("TowerIcon"); m.towerBaseIcon = Icon("StandIcon");
			m.updateRate = 0.2f;
		});
		ButtonPanel(level.root.transform, ui);
		if (LevelNames.Skip(1).Contains(level.name)) level.dialogs.dialogs = new[]
		{
			Dialog("FirstKill", DialogManager.DIALOGEVENT.KILLS_THRESHOLD, 1, "First blood!", "Kills drop souls: spend them on towers."),
			Dialog("CrystalLow", DialogManager.DIALOGEVENT.CRYSTALHP_THRESHOLD, 30, "The crystal is failing!"),
			Dialog("BossWave", DialogManager.DIALOGEVENT.WAVE_THRESHOLD, 1, "The boss is coming!"),
			Dialog("AllDone", DialogManager.DIALOGEVENT.WAVE_THRESHOLD, -1, "Every wave is beaten."),
		};
	}

	/// <summary>Stands right and left of the enemies' path, on their own at the top of the scene.</summary>
	static void Towers(Transform root, Transform ui, GoogleService google)
	{
		GameObject spark = Host.Prefab("BuildSpark", go => Add<KillMeInTime>(go, k => k.killInTime = 0.5f));
		foreach (var (name, x) in new[] { ("TowerStandR", 2.5f), ("TowerStandL", -2.5f) })
		{
			GameObject stand = Obj(name);
			stand.transform.position = new Vector3(x, 0f, 2f);
			Add<SphereCollider>(stand, c => { c.isTrigger = true; c.radius = 1.2f; });
			Add<TowerStandController>(stand, s => s.completeParticle = spark);
		}

		GameObject bolt = Shot("Bolt", null), seed = Shot("Seed", Host.Prefab("Burst", go =>
		{
			Add<ProjectileController>(go, p => { p.splashDamage = true; p.lifespan = 0.3f; });
			HitBox(go, false, 1.2f, Vector3.zero);
		}));
		List<TowerData.TowerList> towers = new List<TowerData.TowerList>();
		TowerData.TowerList Entry(string id, string skill, int cost, float atk, bool splash) => new TowerData.TowerList
		{
			ID = id, cost = cost, buildTime = 2f, tower = TowerPrefab(id, skill, atk, splash ? seed : bolt),
		};
		foreach (var line in towerLines)
		{
			towers.Add(Entry(line.id, line.skill, 5, 10f, line.splash));
			foreach (var b in line.branches)
			{
				towers.Add(Entry(b.id + "1", line.skill, 10, 15f, line.splash));
				towers.Add(Entry(b.id + "2", line.skill, 15, 25f, line.splash));
			}
		}
		Add<TowerData>(Obj("TowerData", root), d =>
		{
			d.defaultBuildTower = Host.Prefab("Scaffold");
			d.defaultSellEffect = Host.Prefab("SellPuff", go => Add<KillMeInTime>(go, k => k.killInTime = 0.5f));
			d.towerList = towers.ToArray();
		});

		// The build menu: one group of buttons per state of the stand; the upgrade and sell-only
		// groups are shared by every tower of their tier.
		BuildTowerUI menu = Add<BuildTowerUI>(Obj("BuildTowerUI", ui));
		Transform t = menu.transform;
		List<BuildTowerUI.Map> map = new List<BuildTowerUI.Map>();
		void Map(string id, GameObject options) => map.Add(new BuildTowerUI.Map { towerId = id, options = options });
		GameObject build = Options("BuildOptions", t, menu, towerLines.Select(l => (l.id, l.click)).ToArray());
		Map("", build);
		foreach (var line in towerLines)
		{
			GameObject branches = Options(line.id + "Options", t, menu, line.branches.Append(("", "ClickSell")).ToArray());
			Map(line.id, branches);
			void Count(GameObject group, string tower, int tier)
			{
				UIButton button = group.transform.Find("Build" + char.ToUpper(tower[0]) + tower.Substring(1)).GetComponent<UIButton>();
				button.onClick.Add(new EventDelegate(google, line.id + "Add"));
				button.onClick.Add(new EventDelegate(google, line.built + tier));
			}
			Count(build, line.id, 1);
			foreach (var b in line.branches) Count(branches, b.id, 2);
		}
		GameObject upgrade = Options("UpgradeOptions", t, menu, ("", "ClickUpgrade"), ("", "ClickSell"));
		GameObject sell = Options("SellOptions", t, menu, ("", "ClickSell"));
		foreach (var b in towerLines.SelectMany(l => l.branches)) { Map(b.id + "1", upgrade); Map(b.id + "2", sell); }
		menu.buttonMap = map.ToArray();
	}

	/// <summary>A group of menu buttons: "Build" + the tower's name, or "Upgrade" and "Sell".</summary>
	static GameObject Options(string name, Transform parent, BuildTowerUI menu, params (string tower, string click)[] buttons)
	{
		GameObject group = Obj(name, parent);
		foreach (var (tower, click) in buttons)
		{
			string caption = tower == "" ? click.Substring(5) : char.ToUpper(tower[0]) + tower.Substring(1);
			Button(tower == "" ? caption : "Build" + caption, group.transform, menu, click, caption);
		}
		return group;
	}

	/// <summary>A tower: its turret turns toward the nearest enemy in its range and fires from the muzzle.</summary>
	static GameObject TowerPrefab(string id, string skill, float atk, GameObject shot) => Host.Prefab("Tower_" + id, go =>
	{
		go.tag = "Player";   // its shots are on the player's side
		GameObject turret = Obj("Turret", go.transform);
		GameObject muzzle = Obj("Muzzle", turret.transform);
		muzzle.transform.localPosition = new Vector3(0f, 0.6f, 0.3f);
		GameObject range = Obj("Range", go.transform);
		Add<SphereCollider>(range, c => { c.isTrigger = true; c.radius = 3.5f; });
		TowerRanger ranger = Add<TowerRanger>(range);
		Add<TowerController>(go, c =>
		{
			c.turretPivot = turret; c.muzzle = muzzle; c.ranger = ranger; c.aimAt = TowerController.TARGET.BODY;
			c.stats = new GenericStats { atk = atk, resistances = new Resistance[0] };
			c.effects = new AtkEffects[0]; c.damageMultiplier = 1f; c.atkType = Attack.ATKTYPE.PHYSICAL;
			c.projectileGO = shot; c.angleSpeed = 360f; c.cooldown = 1f; c.skillId = skill;
		});
	});

	/// <summary>A shot: a weapon box that hits enemies, a small body that stops at the ground.</summary>
	static GameObject Shot(string name, GameObject splash) => Host.Prefab(name, go =>
	{
		Add<SphereCollider>(go, c => { c.isTrigger = true; c.radius = 0.05f; });
		Add<ProjectileController>(go, p => { p.splashExplosion = splash; p.lifespan = 2f; p.bulletSpeed = 10f; });
		HitBox(go, false, 0.2f, Vector3.zero);
	});

	static GameObject Icon(string name) => Host.Prefab(name, go => Add<UISprite>(go, s => s.spriteName = name));

	/// <summary>Pause opens the menu (faded in, time stopped); resume fades it out.</summary>
	static void PauseMenu(Transform ui, InGameUIController c)
	{
		GameObject menu = Obj("PauseMenu", ui);
		Add<UIWidget>(menu, w => w.alpha = 0f);
		Add<TweenAlpha>(menu, tw => { tw.from = 0f; tw.to = 1f; tw.duration = 0.2f; tw.enabled = false; });
		Add<TweenAlpha>(menu, tw => { tw.from = 1f; tw.to = 0f; tw.duration = 0.2f; tw.tweenGroup = 1; tw.enabled = false; });
		c.pauseButtonTweener = Add<UIPlayTween>(Button("PauseButton", ui, c, "OnClickPause", "Pause").gameObject, p => p.tweenTarget = menu);
		Add<UIPlayTween>(Button("ResumeButton", menu.transform, c, "OnClickResume", "Resume").gameObject, p => { p.tweenTarget = menu; p.tweenGroup = 1; });
		Button("RetryButton", menu.transform, c, "OnClickRetry", "Retry");
		Button("QuitButton", menu.transform, c, "OnClickQuit", "Quit");
	}

	/// <summary>The action buttons become a carousel on the bottom fifth of the screen, which the
	/// joystick leaves to it; the chosen one (Heavy at first) sits raised.</summary>
	static void ButtonPanel(Transform root, Transform ui)
	{
		GameObject panel = Obj("ButtonPanel", ui);
		panel.transform.position = new Vector3(0f, -50f, 0f);   // away from the world's colliders
		ButtonPanelController c = Add<ButtonPanelController>(panel);
		c.buttons = new[] { "LightButton", "HeavyButton", "DashButton", "SpecialButton" }.Select(n => ui.Find(n).gameObject).ToArray();
		for (int i = 0; i < c.buttons.Length; i++)
		{
			GameObject b = c.buttons[i];
			b.transform.SetParent(panel.transform, false);
			b.transform.localPosition = new Vector3(-0.9f + 0.6f * i, i == 1 ? 0.1f : 0f, 0f);
			Add<UISprite>(b);
			Add<BoxCollider>(b, box => box.size = new Vector3(0.4f, 0.4f, 0.1f));
			b.GetComponent<UIButton>().onClick.Add(new EventDelegate(c, "OnBtnPress"));
		}
		Rect strip = new Rect(0f, 0f, 1f, 0.2f);
		Add<PanGesture>(panel, g => g.touchArea = strip);
		Add<FlickGesture>(panel, g => { g.Direction = FlickGesture.GestureDirection.Vertical; g.touchArea = strip; });
		c.SwipeSound = Add<UIPlaySound>(panel, s => s.audioClip = AudioClip.Create("swipe", 4410, 1, 44100, false));
		root.Find("Joystick").GetComponent<PanGesture>().touchArea = new Rect(0f, 0.2f, 1f, 0.8f);
	}

	/// <summary>A dialog of pages, paged by its Next button; it comes inactive and wakes when shown.</summary>
	static DialogManager.DialogEvent Dialog(string id, DialogManager.DIALOGEVENT trigger, float value, params string[] pages) => new DialogManager.DialogEvent
	{
		id = id, trigger = trigger, triggerVal = value,
		prefab = Host.Prefab(id + "Dialog", go =>
		{
			DialogController d = Add<DialogController>(go);
			d.dialogs = pages.Select((p, i) => Label("Page" + (i + 1), go.transform, p).gameObject).ToArray();
			Button("DialogNext", go.transform, d, "Next", "Next");
			go.SetActive(false);
		}),
	};
}
