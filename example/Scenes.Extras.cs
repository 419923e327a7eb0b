using System.Collections.Generic;
using System.Reflection;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Developer panels and localized widgets on the title, the NGUI inventory example ("Inventory"),
/// the ending ("Ending", the last level's post-level scene in LevelProgression.xml) and a scene of
/// sounds and effects ("Effects").
/// </summary>
public static partial class Scenes
{
	static partial void RegisterExtraScenes()
	{
		Host.RegisterScene("Inventory", Inventory);
		Host.RegisterScene("Ending", Ending);
		Host.RegisterScene("Effects", Effects);
	}

	/// <summary>Sets a private serialized field, as the inspector does.</summary>
	static void Field(object o, string name, object value)
	{
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}

	/// <summary>MyCustomObjectToI2 with its term, group and second term.</summary>
	static void Localize(GameObject go, string term, TranslateGroup group = TranslateGroup.Nothing, string term2 = "")
	{
		MyCustomObjectToI2 i2 = Add<MyCustomObjectToI2>(go);
		Field(i2, "term", term);
		Field(i2, "term2", term2);
		Field(i2, "translateGroup", group);
	}

	static partial void TitleExtras(GameObject root)
	{
		// Developer overlay: one button per panel.
		GameObject dev = Obj("DevPanels", root.transform);
		MainDevOptions main = Add<MainDevOptions>(dev);
		main.options = new BaseDOController[] { Add<DevOptions>(dev), Add<PlayerAndSkills>(dev), Add<LevelArranger>(dev) };

		// Localized widgets: a label keyed by its own text, one by term, a texture, a button, an image.
		GameObject ui = Obj("UI Root", root.transform);
		Localize(Add<UILabel>(Obj("StartLabel", ui.transform), l => l.text = "Title/Start").gameObject, "");
		Localize(Add<UILabel>(Obj("WelcomeLabel", ui.transform)).gameObject, "Title/Welcome");
		Localize(Add<UITexture>(Obj("Logo", ui.transform)).gameObject, "Title/Logo");
		GameObject button = Obj("StartButton", ui.transform);
		Add<UISprite>(button);
		Add<UIButton>(button);
		Localize(button, "Title/StartButton", TranslateGroup.Nothing, "Title/StartButtonDown");
		Localize(Add<Image>(Obj("Banner", ui.transform)).gameObject, "Title/Logo");
	}

	/// <summary>The item database: id16, name, slot, item levels, icon, and the model worn for it.</summary>
	static List<InvBaseItem> Items()
	{
		GameObject sword = Host.Prefab("SwordModel"), shield = Host.Prefab("ShieldModel"), axe = Host.Prefab("AxeModel");
		InvBaseItem Item(int id, string name, InvBaseItem.Slot slot, int min, int max, GameObject model = null) =>
			new InvBaseItem { id16 = id, name = name, slot = slot, minItemLevel = min, maxItemLevel = max, iconName = name.ToLowerInvariant().Replace(' ', '_'), attachment = model };
		return new List<InvBaseItem>
		{
			Item(0, "Sword", InvBaseItem.Slot.Weapon, 1, 10, sword),
			Item(1, "Round Shield", InvBaseItem.Slot.Shield, 1, 10, shield),
			Item(2, "Plate Armor", InvBaseItem.Slot.Body, 5, 20),
			Item(3, "Pauldrons", InvBaseItem.Slot.Shoulders, 5, 20),
			Item(4, "Bracers", InvBaseItem.Slot.Bracers, 3, 15),
			Item(5, "Boots", InvBaseItem.Slot.Boots, 1, 10),
			Item(6, "Amulet", InvBaseItem.Slot.Trinket, 10, 30),
			Item(7, "Battle Axe", InvBaseItem.Slot.Weapon, 10, 30, axe),
		};
	}

	/// <summary>A slot widget: the slot's name on its label, an icon, and the slot sounds.</summary>
	static T Slot<T>(GameObject go, string text) where T : UIItemSlot
	{
		Add<UILabel>(go, l => l.text = text);
		return Add<T>(go, s =>
		{
			s.label = go.GetComponent<UILabel>();
			s.icon = Add<UISprite>(Obj("Icon", go.transform));
			s.grabSound = AudioClip.Create("grab", 4410, 1, 44100, false);
			s.placeSound = AudioClip.Create("place", 4410, 1, 44100, false);
			s.errorSound = AudioClip.Create("error", 4410, 1, 44100, false);
		});
	}

	static void Inventory()
	{
		Add<InvDatabase>(Obj("ItemDatabase"), d => { d.databaseID = 0; d.items = Items(); });

		GameObject hero = Obj("Hero");
		InvEquipment equipment = Add<InvEquipment>(hero);
		Add<EquipItems>(hero, e => e.itemIDs = new[] { 0, 1, 5 });
		Add<InvAttachmentPoint>(Obj("RightHand", hero.transform), p => p.slot = InvBaseItem.Slot.Weapon);
		Add<InvAttachmentPoint>(Obj("LeftHand", hero.transform), p => p.slot = InvBaseItem.Slot.Shield);

		GameObject root = Obj("UI Root");
		for (InvBaseItem.Slot s = InvBaseItem.Slot.Weapon; s < InvBaseItem.Slot._LastDoNotUse; s++)
		{
			InvBaseItem.Slot slot = s;
			UIEquipmentSlot es = Slot<UIEquipmentSlot>(Obj(slot + "Slot", root.transform), slot.ToString());
			es.equipment = equipment;
			es.slot = slot;
		}
		GameObject template = Host.Prefab("Bag", go => Slot<UIStorageSlot>(go, "empty"));
		Add<UIItemStorage>(Obj("Backpack", root.transform), b => { b.maxItemCount = 8; b.maxRows = 2; b.maxColumns = 4; b.template = template; });
		Add<EquipRandomItem>(Obj("RandomItem", root.transform), r => r.equipment = equipment);
	}

	static void Ending()
	{
		Add<EndingScene>(Obj("Ending"), e => { e.EndingVideo = "Ending.mp4"; e.Timer = 5f; });
	}

	static void Effects()
	{
		AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		Add<SoundManager>(Obj("SoundManager"), m => m.audioEntry = new[]
		{
			new SoundManager.AudioEntry { id = "hit", audioClip = Clip("hit", 0.3f) },
			new SoundManager.AudioEntry { id = "door", audioClip = Clip("door", 1f), volume = 0.8f },
			new SoundManager.AudioEntry { id = "coin", audioClip = Clip("coin", 0.2f), volume = 0.5f },
		});
		GameObject bgm = Obj("BGM");
		Add<AudioSource>(bgm, a => { a.clip = Clip("bgm", 60f); a.loop = true; });
		Add<SoundGO>(bgm);

		GameObject spark = Host.Prefab("HitSpark", go => { Add<ParticleSystem>(go); Add<ParticleSetting>(go, p => p.particleDuration = 0.5f); });
		Add<ParticleManager>(Obj("ParticleManager"), p => p.hitParticle = new[] { spark });
		GameObject smoke = Obj("Smoke");
		Add<ParticleSystem>(smoke);
		Add<ParticleSetting>(smoke, p => p.particleDuration = 1.5f);
		GameObject sparks = Obj("Sparks", Obj("Effects").transform);
		Add<KillIfNoChild>(sparks);
		Add<KillMeInTime>(Obj("Spark", sparks.transform), k => k.killInTime = 1f);

		// GarbageCollectManager is internal to the game's assembly: added by type, as a scene file names it.
		Field(Obj("GarbageCollector").AddComponent(typeof(SoundGO).Assembly.GetType("GarbageCollectManager")), "frameFreq", 30);
		Add<FpsCounter>(Obj("FpsCounter"));
		Add<Worldmap>(Obj("Worldmap"));
		GameObject cam = Obj("Main Camera");
		Add<Camera>(cam);
		Add<MouseLook>(cam);

		// The player stands before the doors; walking back (-z) between them enters the trigger.
		Player();
		GameObject stick = Obj("Joystick");
		Add<PanGesture>(stick);
		Add<TSJoystick>(stick);
		Door door1 = MakeDoor("Door1", -1f), door2 = MakeDoor("Door2", 1f);
		GameObject trigger = Obj("DoorTrigger");
		trigger.transform.position = new Vector3(0f, 0f, -3f);
		Add<BoxCollider>(trigger, c => { c.isTrigger = true; c.size = new Vector3(4f, 2f, 2f); });
		Add<DoorManager>(trigger, d => { d.door1 = door1; d.door2 = door2; });
	}

	static Door MakeDoor(string name, float x)
	{
		GameObject go = Obj(name);
		go.transform.position = new Vector3(x, 0f, 0f);
		Add<Animation>(go, a => { a.playAutomatically = false; a.AddClip(new AnimationClip("open", 1f), "open"); });
		Add<BoxCollider>(go);
		return Add<Door>(go);
	}
}
