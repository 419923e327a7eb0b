using System.Collections.Generic;
using System.Linq;
using ThinksquirrelSoftware.Utilities;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>The parts of a level scene that other areas build on (towers, HUD, dialogs, progression).</summary>
public class LevelParts
{
	public string name;
	public GameObject root, uiRoot, player, crystal, enemyPrefab, bossPrefab;
	public Camera camera;
	public GameController game;
	public InGameUIController ui;
	public EndScreenController endScreen;
	public WaveController waves;   // null in EndlessGame
	public DialogManager dialogs;
	public UIComboController combo;
	public GoogleService google;
}

/// <summary>
/// The level scenes of Resources/LevelProgression.xml: the player, the crystal, waves of enemies and
/// a boss, the in-game UI with its end screen, pickups, sound and particles. The world lies on y = 0:
/// the crystal at the origin, the player just in front of it, enemies coming in along +z.
/// </summary>
public static partial class Scenes
{
	public static readonly string[] LevelNames = { "inGameLv1", "inGameLv2", "inGameLv3", "inGameLv4" };

	static partial void RegisterLevelScenes()
	{
		foreach (string name in LevelNames) Host.RegisterScene(name, () => Level(name));
	}

	/// <summary>Towers, life bars, pause, minimap, button panel, dialogs (HUD area).</summary>
	static partial void LevelExtras(LevelParts level);
	/// <summary>Town, quest and progression parts of a level.</summary>
	static partial void LevelFlowExtras(LevelParts level);

	static readonly (string name, float length)[] playerClips =
	{
		("idle", 1f), ("run", 1f), ("hit", 0.3f), ("die", 0.5f), ("dash", 0.3f),
		("attack1", 0.4f), ("attack2", 0.4f), ("attack3", 0.5f), ("Hattack1", 0.6f), ("Hattack2", 0.7f),
		("special01", 0.8f), ("special02", 0.8f), ("special03", 0.8f), ("special04", 0.8f),
		("special05", 0.8f), ("special06", 0.8f), ("special07", 0.8f),
	};
	static readonly (string name, float length)[] enemyClips = { ("idle", 1f), ("run", 1f), ("hit", 0.3f), ("die", 0.5f), ("attack1", 0.5f), ("attack2", 0.7f) };

	static void Level(string name)
	{
		LevelParts l = new LevelParts { name = name, root = Obj("Level") };
		bool endless = name == EndlessGame;   // waves without end instead of WaveController (Scenes.Endless.cs)
		Transform root = l.root.transform;
		GameObject ground = Obj("Ground", root);
		ground.layer = LayerMask.NameToLayer("Environment");
		Add<BoxCollider>(ground, b => { b.size = new Vector3(40f, 1f, 40f); b.center = new Vector3(0f, -0.6f, 0f); });

		Add<SoundManager>(Obj("SoundManager", root), s => s.audioEntry = new[] { "default", "tap", "rumble" }
			.Select(id => new SoundManager.AudioEntry { id = id, audioClip = AudioClip.Create(id, 4410, 1, 44100, false) }).ToArray());
		Add<ParticleManager>(Obj("ParticleManager", root), p => p.hitParticle = new[] { Host.Prefab("HitSpark", go => Add<KillMeInTime>(go, k => k.killInTime = 0.3f)) });
		Add<CrunchyTime>(Obj("CrunchyTime", root), c => c.ctDuration = 0.2f);
		l.dialogs = Add<DialogManager>(Obj("DialogManager", root), d => d.dialogs = new DialogManager.DialogEvent[0]);
		Add<PickupManager>(Obj("PickupManager", root), p =>
		{
			p.floatDistance = 0.5f;
			p.hpPickup = Pickup("HPPickup", PickupController.TYPE.HP, Color.green);
			p.mpPickup = Pickup("MPPickup", PickupController.TYPE.MP, Color.blue);
			p.soulPickup = Pickup("SoulPickup", PickupController.TYPE.SOUL, Color.white);
		});
		GameObject stick = Obj("Joystick", root);
		Add<PanGesture>(stick);
		Add<TSJoystick>(stick);

		// The crystal is on the player's side (same tag), so the player's weapon passes over it.
		l.crystal = Obj("Crystal");
		l.crystal.tag = "Player";
		Living(l.crystal, 60, 0.5f);
		Add<CrystalController>(l.crystal, c => { c.normalModeRange = 0.05f; c.exitModeRange = 0.05f; });
		HitBox(l.crystal, true, 0.5f, new Vector3(0f, 0.5f, 0f));
		Add<BillboardLaub>(Obj("Billboard", l.crystal.transform));

		l.player = Player();

		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		l.camera = Add<Camera>(cam);
		Add<GameCamera>(cam, g => { g.target = l.player.transform; g.distance = 4f; g.height = 5f; g.lookHeight = 0.5f; });
		Add<CameraShake>(cam);

		// Achievements that the scene's buttons and screens report (see EndScreen, Towers).
		l.google = Add<GoogleService>(Obj("GoogleService", root), g => { g.firebaseString = name; g.playerObject = l.player.GetComponent<LivingObjectController>(); });

		l.uiRoot = Obj("UI Root");
		Transform ui = l.uiRoot.transform;
		l.game = Add<GameController>(Obj("GameController", root), g => g.timeLabel = Label("Time", ui, "0:00"));
		l.endScreen = EndScreen(ui, l.google);
		l.ui = Add<InGameUIController>(Obj("InGameUI", ui), c =>
		{
			c.hpBar = Add<UISprite>(Obj("PlayerHP", ui));
			c.mpBar = Add<UISprite>(Obj("CrystalHP", ui));   // the game feeds this bar from the crystal
			c.soulLabel = Label("Souls", ui, "0");
			c.nextwaveLabel = Label("NextWave", ui);
			c.parent = ui;
			c.endScreenController = l.endScreen;
			c.HUDTextGO = Host.Prefab("DamageText", go =>
			{
				HUDText h = Add<HUDText>(go);
				UIFollowTarget f = Add<UIFollowTarget>(go);
				Add<HUDTextKillerController>(go, k => { k.ht = h; k.uft = f; k.deadtime = 0.5f; });
			});
			// Enemies ask for a life bar as they start; the HUD area may dress it up.
			c.goLifeBar = Host.Prefab("LifeBar", go =>
			{
				Add<UIFollowTarget>(go);
				Add<LifebarController>(go, b => { b.dispGO = Obj("Bar", go.transform); b.hpBar = Add<UISprite>(b.dispGO); b.dispTime = 3f; });
				go.SetActive(false);
			});
		});
		Button("LightButton", ui, l.ui, "OnClickAtkLight", "Light").onClick.Add(new EventDelegate(l.google, "AtkCheck"));
		Button("HeavyButton", ui, l.ui, "OnClickAtkHeavy", "Heavy").onClick.Add(new EventDelegate(l.google, "AtkCheck"));
		Button("DashButton", ui, l.ui, "OnClickDash", "Dash");
		Button("SpecialButton", ui, l.ui, "OnSpecial", "Special");

		GameObject combo = Obj("Combo", ui);
		l.combo = Add<UIComboController>(Obj("ComboCounter", ui), c =>
		{
			c.comboGOGroup = combo;
			c.comboLabel = Label("ComboCount", combo.transform);
			c.comboText = Label("ComboText", combo.transform);
			c.comboTexts = new[] { ComboTier("Nice", 5, combo.transform), ComboTier("Great", 10, combo.transform) };
		});

		// Mobs come in at +z, pass a waypoint and head for the crystal. SpawnArea puts them one unit
		// above itself (the engine's navigation mesh would drop them to the ground), so it lies below.
		Waypoint wp = Add<Waypoint>(Obj("Waypoint", root), w => w.nextWaypoint = new Waypoint[0]);
		wp.transform.position = new Vector3(0f, 0f, 2.5f);
		SpawnArea spawn = Add<SpawnArea>(Obj("SpawnArea", root), s => s.nextWp = wp);
		spawn.transform.position = new Vector3(0f, -1f, 4f);
		l.waves = endless ? null : Add<WaveController>(Obj("WaveController", root), w => { w.timeBetweenWaves = 3f; w.defaultSpawnArea = spawn; });
		l.enemyPrefab = EnemyPrefab("Slime", 25, 1f, EnemyController.BEHAVIOUR.STANDARD, new[] { EnemyAttack("attack1", 5, 1f) });
		l.bossPrefab = EnemyPrefab("Boss", 60, 0.8f, EnemyController.BEHAVIOUR.HOSTILE, new[] { EnemyAttack("attack1", 8, 1f), EnemyAttack("attack2", 12, 2f) }, boss =>
		{
			boss.GetComponent<EnemyController>().drops = new[] { Drop(PickupController.TYPE.SOUL, 20) };
			LivingObjectController loc = boss.GetComponent<LivingObjectController>();
			loc.BossObject = !endless;
			if (!endless) loc.bossDie = Add<BossDie>(boss, d => { d.waveController = l.waves; d.OnStuff = new GameObject[0]; d.OffStuff = new GameObject[0]; });
			// Below half its life, the boss heals itself by casting.
			AtkEffects heal = AtkEffects.GenerateKBHitstun(0.1f, 0f)[0];
			heal.effect = AtkEffects.EFFECT.HEAL; heal.value = 10f;
			Add<BaseAbility>(boss, a => { a.abilityName = "Heal"; a.trigger = BaseAbility.TRIGGER.HPBELOW; a.threshold = 0.5f; a.cooldown = 4f; a.target = BaseAbility.TARGET.SELF; a.effect = heal; });
		});
		if (endless) EndlessLevel(l, spawn);
		else l.waves.waves = new[]
		{
			new WaveController.Wave { waveGroup = new[] { Group(1.5f, l.enemyPrefab), Group(0f, l.enemyPrefab) } },
			new WaveController.Wave { waveGroup = new[] { Group(0f, l.bossPrefab) } },
		};

		LevelFlowExtras(l);
		LevelExtras(l);
	}

	/// <summary>The player, walkable by keys or the pan stick, just in front of the origin (levels, Effects).</summary>
	static GameObject Player()
	{
		GameObject player = Obj("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(0f, 0f, 1f);
		Character(player, 0f, playerClips);
		Living(player, 100, 0.5f);
		Add<PlayerController>(player, p => { p.moveSpeed = 1f; p.rotateSpeed = 10f; });
		HitBox(player, true, 0.4f, new Vector3(0f, 0.5f, 0f));
		HitBox(player, false, 0.5f, new Vector3(0f, 0.5f, 0.7f));
		return player;
	}

	static LivingObjectController Living(GameObject go, int hp, float range) => Add<LivingObjectController>(go, c =>
	{
		c.hp = hp; c.blueBoxRange = range;
		c.statMods = new LivingObjectController.StatMods();
		c.hittedList = new List<LivingObjectController>();
	});

	/// <summary>Agent, legacy animation of placeholder clips (idle plays first) and the animation driver.</summary>
	static void Character(GameObject go, float speed, (string name, float length)[] clips)
	{
		Add<NavMeshAgent>(go, a => { a.speed = speed; a.angularSpeed = 360f; });
		Animation anim = Add<Animation>(go);
		foreach (var c in clips) anim.AddClip(new AnimationClip(c.name, c.length, c.name == "idle" || c.name == "run" ? WrapMode.Loop : WrapMode.Once), c.name);
		anim.clip = anim["idle"].clip;
		Add<LOAnimationController>(go);
	}

	/// <summary>A trigger hit box: blue takes hits, red (the weapon) gives them.</summary>
	static void HitBox(GameObject owner, bool blue, float radius, Vector3 at)
	{
		GameObject box = Obj(blue ? "HurtBox" : "WeaponBox", owner.transform);
		box.transform.localPosition = at;
		Add<SphereCollider>(box, c => { c.isTrigger = true; c.radius = radius; });
		Add<HitBoxController>(box, h => h.isBlueBox = blue);
	}

	static GameObject EnemyPrefab(string name, int hp, float speed, EnemyController.BEHAVIOUR behaviour, EnemyController.Attacks[] attacks, System.Action<GameObject> more = null) => Host.Prefab(name, go =>
	{
		go.tag = "Enemy";
		Character(go, speed, enemyClips);
		Living(go, hp, 0.3f);
		Add<EnemyController>(go, e =>
		{
			e.stats = new GenericStats { hp = hp, atk = 1f, defP = 2f, resistances = new Resistance[0] };
			e.enemyattacks = attacks;
			e.behaviour = behaviour;
			e.aggroRange = 2f;
			e.atkAngle = 30f;
			e.drops = new[] { Drop(PickupController.TYPE.SOUL, 5), Drop(PickupController.TYPE.MP, 10), Drop(PickupController.TYPE.HP, 10) };
		});
		Add<FlashColorController>(go);
		HitBox(go, true, 0.4f, new Vector3(0f, 0.5f, 0f));
		HitBox(go, false, 0.3f, new Vector3(0f, 0.5f, 0.5f));
		more?.Invoke(go);
	});

	static EnemyController.Attacks EnemyAttack(string anim, int damage, float cooldown) => new EnemyController.Attacks
	{
		animation = anim, damage = damage, cooldown = cooldown, atkType = Attack.ATKTYPE.PHYSICAL,
		effects = AtkEffects.GenerateKBHitstun(0.2f, 0.5f), particleAttach = new MyAction.ParticleAttach[0],
	};

	static EnemyController.Drop Drop(PickupController.TYPE type, int value) => new EnemyController.Drop { type = type, min = value, max = value + 1, chance = 100f };

	static WaveController.WaveGroup Group(float waitNext, params GameObject[] mobs) => new WaveController.WaveGroup { waitNext = waitNext, mobPrefabs = mobs };

	static GameObject Pickup(string name, PickupController.TYPE type, Color color) =>
		Host.Prefab(name, go => Add<PickupController>(go, p => { p.type = type; p.pickupColor = color; p.timer = 0.5f; p.pickupDistance = 1f; }));

	static UIComboController.ComboLevel ComboTier(string text, int threshold, Transform parent)
	{
		UILabel unlock = Label("Combo" + text, parent, text + "!");
		unlock.gameObject.SetActive(false);
		return new UIComboController.ComboLevel { unlock = unlock.gameObject, threshold = threshold };
	}

	/// <summary>The win/lose panel, hidden until the game ends. Continue reports the HP and ending
	/// achievements before it goes on.</summary>
	static EndScreenController EndScreen(Transform ui, GoogleService google)
	{
		GameObject screen = Obj("EndScreen", ui);
		Transform t = screen.transform;
		EndScreenController e = Add<EndScreenController>(screen);
		e.winBG = Label("Victory", t, "Victory").gameObject;
		e.loseBG = Label("Defeat", t, "Defeat").gameObject;
		e.hpRemaining = Label("HPRemaining", t);
		e.killCount = Label("KillCount", t);
		e.spCollected = Label("SoulsCollected", t);
		e.missionPoints = Label("MissionPoints", t);
		e.googleService = google;
		UIButton next = Button("Continue", t, google, "CheckHP");
		next.onClick.Add(new EventDelegate(google, "checkFinAchivement"));
		next.onClick.Add(new EventDelegate(e, "OnContinue"));
		e.winGOs = new[] { next.gameObject };
		e.loseGOs = new GameObject[0];
		e.turnOffs = new GameObject[0];
		Button("Retry", t, e, "OnRetry");
		screen.SetActive(false);
		return e;
	}
}
