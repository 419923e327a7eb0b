/*
 * Drives the game through scripted input and checks the results, covering developer panels,
 * localization, the inventory, and sound and effects. Each test calls Play.Start first, then sends
 * commands with Play.Do: GUI clicks, typing into fields, language switches, scene loads and timed
 * waits. It then reads the outcome from objects found by name, PlayerPrefs, SaveManager's save
 * data and the labels, fields, logs and sounds that Host records. Static singletons such as
 * SaveManager.instance and LevelProgression.levelProgression carry state between steps, so a test
 * that changes shared data puts it back itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 20-23: developer panels, localization, the NGUI inventory, sound and effects.</summary>
public class ExtrasTests
{
	/// <summary>
	/// Fails with an exception when no object of that name is found, so a missing object shows up
	/// as an error instead of a false assertion.
	/// </summary>
	static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	/// <summary>
	/// GameObject.Find sees only active objects, so an object that is disabled as well as one that
	/// was destroyed counts as gone.
	/// </summary>
	static bool Gone(string name) => GameObject.Find(name) == null;

	// ---- 20. developer panels ----
	[Fact]
	public void DevPanelsEditAndSavePlayerDataThenReset()
	{
		Play.Start();
		Assert.Equal(new[] { "[Reset Stuff]", "[Player data]", "[Level Arranger]" }, Host.GUILabels.Take(3));
		// These calls load the data into the running game first, so the later checks prove that
		// Save and Reset update live data and not only what is stored.
		PlayerMetaData.GetCoins(); SkillProgression.GetActions();   // the running game holds its data, as after a town visit
		// The "hp" field is stored under the key "pskill_hp", as the PlayerPrefs check below
		// shows.
		Play.Do("gui Player data", "type currTownIdx 1", "type playerCoins 250", "type hp 2", "type special01 1", "gui Save");
		Assert.Equal(1, PlayerPrefs.GetInt("currTownIdx"));
		Assert.Equal(250, PlayerPrefs.GetInt("playerCoins"));
		Assert.Equal(2, PlayerPrefs.GetInt("pskill_hp"));
		PlayerMetaSave save = SaveManager.instance.saveData.playerMetaSave;
		Assert.Equal((1, 250), (save.currTownIdx, save.playerCoins));
		// The skill level is kept in two places, PlayerPrefs and the save's prepend store, and
		// both must match.
		Assert.Equal(2, SaveManager.instance.saveData.skillProgressionSave.playerPrefPrepend.Get("pskill_hp", 0));
		Assert.Equal(250, PlayerMetaData.GetCoins());   // taken at once
		Assert.Contains(SkillProgression.GetActions(), a => a.actionId == "cast");

		// The reset clears PlayerPrefs, the GUI fields and the in-memory data. The restart below
		// checks that the cloud slot was cleared too.
		Play.Do("gui Reset Stuff", "gui Reset Everything");
		Assert.False(PlayerPrefs.HasKey("playerCoins"));
		Assert.DoesNotContain("playerCoins", Host.GUIFields.Keys);
		Assert.Equal(0, PlayerMetaData.GetCoins());
		Assert.DoesNotContain(SkillProgression.GetActions(), a => a.actionId == "cast");
		Play.Restart();
		Assert.Equal(0, PlayerMetaData.GetCoins());   // the cloud slot was reset too
	}

	[Fact]
	public void LevelArrangerEditsTownsChecksScenesAndSavesTheTable()
	{
		// The shipped XML is read back as bytes and with its timestamp so the finally block can
		// restore the file exactly, since "gui Save" overwrites it for every later test.
		string file = Path.Combine(Application.dataPath, "Resources", "LevelProgression.xml");
		byte[] shipped = File.ReadAllBytes(file);
		DateTime stamp = File.GetLastWriteTimeUtc(file);
		try
		{
			Play.Start();
			Play.Do("gui Level Arranger", "gui CheckScenes", "run 1");
			// The scene check reports on a later frame, which is why "run 1" comes before the
			// label is read.
			Assert.Contains("Checking Scenes: All OK", Host.GUILabels);   // town 2 has no intro
			Assert.Equal("2", Host.GUIFields["Town Num"]);
			Assert.Equal("PostLv1", Host.GUIFields["Level Post-Scene"]);
			Play.Do("type Town Num 3", "gui Update", "type Town Scene#3 Title", "type Intro Scene#3 Nowhere",
				"gui + Lvl#3", "type Level Scene#5 Inventory", "gui Cont Next Level#5", "gui CheckScenes", "run 1");
			// The message names the unknown scene "Nowhere" but not "Inventory", which exists. So
			// only unknown names are reported.
			string message = Host.GUILabels.First(l => l.StartsWith("Checking Scenes"));
			Assert.Contains("Nowhere", message);
			Assert.DoesNotContain("Inventory", message);

			Play.Do("gui Save");
			LevelProgression saved;
			// The file is parsed again from disk, so the check covers what was written and not the
			// editor's copy.
			using (StreamReader r = new StreamReader(file)) saved = (LevelProgression)new XmlSerializer(typeof(LevelProgression)).Deserialize(r);
			Assert.Equal(3, saved.towns.Length);
			Assert.Equal(("Title", "Nowhere"), (saved.towns[2].townScene, saved.towns[2].townIntro));
			// A new town comes with one empty level; "+ Lvl" added the second.
			Assert.Equal(new[] { ("Inventory", true), ("", false) }, saved.towns[2].levels.Select(l => (l.levelScene, l.continueNextLevel)));
		}
		finally
		{
			File.WriteAllBytes(file, shipped);
			File.SetLastWriteTimeUtc(file, stamp);
			// Clearing the cached table makes the next load read the restored file.
			LevelProgression.levelProgression = null;
		}
	}

	// ---- 21. localization ----
	[Fact]
	public void TitleFollowsLanguageChangesWithFonts()
	{
		Play.Start();
		UILabel start = Get<UILabel>("StartLabel");
		Assert.Equal("Start", start.text);
		Assert.Equal("Welcome back, Aria!", Get<UILabel>("WelcomeLabel").text);

		Play.Do("lang zh-CN");
		Assert.Equal("开始", start.text);
		Assert.Equal("欢迎回来，艾莉亚！", Get<UILabel>("WelcomeLabel").text);
		Assert.Equal("AauxPro-Black", start.trueTypeFont.name);
		Assert.Equal("logo_zh-CN", Get<UITexture>("Logo").mainTexture.name);
		Assert.Equal("logo_zh-CN", Get<Image>("Banner").sprite.name);
		UIButton button = Get<UIButton>("StartButton");
		Assert.Equal(("btn_start_zh-CN", "btn_start_zh-CN_down"), (button.normalSprite, button.pressedSprite));
		Assert.Equal("btn_start_zh-CN", Get<UISprite>("StartButton").spriteName);

		Play.Do("lang English");
		Assert.Equal("Start", start.text);
		Assert.Equal("Arimo21", start.bitmapFont.name);
		Assert.Null(start.trueTypeFont);
	}

	[Fact]
	public void TermGroupsOwnTextAsKeyAndMissingTerms()
	{
		Play.Start();
		// The private fields of MyCustomObjectToI2 are set through reflection, because they cannot
		// be reached any other way from here.
		UILabel Label(string text, string term, TranslateGroup group)
		{
			UILabel l = null;
			Host.Build(() =>
			{
				l = Scenes.Add<UILabel>(Scenes.Obj(text), x => x.text = text);
				MyCustomObjectToI2 i2 = l.gameObject.AddComponent<MyCustomObjectToI2>();
				foreach (var (f, v) in new (string, object)[] { ("term", term), ("term2", ""), ("translateGroup", group) })
					typeof(MyCustomObjectToI2).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(i2, v);
			});
			return l;
		}
		// These cover three cases: a term with a group is translated, an empty term uses the
		// label's own text as the key, and a term with no group is missing, so the text stays and
		// a warning is logged.
		UILabel grouped = Label("grouped", "Current Level", TranslateGroup.Skill);
		UILabel ownText = Label("Skill/Max Level", "", TranslateGroup.Nothing);
		UILabel missing = Label("missing", "Current Level", TranslateGroup.Nothing);
		Play.Do("lang ja");
		Assert.Equal(("現在のレベル", "最大レベル", "missing"), (grouped.text, ownText.text, missing.text));
		Assert.Contains(Host.Logs, l => l.Contains("\"Current Level\"") && l.Contains("missing"));
		Play.Do("lang English");
		// Switching back translates the own-text key to English instead of restoring the raw key
		// text.
		Assert.Equal("Max Level", ownText.text);
	}

	// ---- 22. inventory ----
	[Fact]
	public void InventoryEquipsStoresAndDragsItemsBack()
	{
		Play.Start();
		Play.Do("load Inventory", "run 1");
		InvEquipment hero = Get<InvEquipment>("Hero");
		// Null entries are empty slots and are filtered out.
		Assert.Equal(new[] { "Sword", "Round Shield", "Boots" }, hero.equippedItems.Where(i => i != null).Select(i => i.baseItem.name));
		Assert.Equal("SwordModel(Clone)", GameObject.Find("RightHand").transform.GetChild(0).name);

		// Clicking the slot picks the sword up, and clicking bag slot 0 puts it down. The hand
		// model goes and the slot label falls back to its slot name.
		Play.Do("click WeaponSlot", "click Bag 0", "run 1");
		Assert.Null(hero.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal(0, GameObject.Find("RightHand").transform.childCount);
		Assert.Equal("Sword", Get<UIItemStorage>("Backpack").items[0].baseItem.name);
		Assert.Equal("Weapon", Get<UILabel>("WeaponSlot").text);

		Play.Do("event Bag 0 OnDrag", "event WeaponSlot OnDrop", "run 1");
		Assert.Equal("Sword", hero.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal(hero.GetItem(InvBaseItem.Slot.Weapon).name, Get<UILabel>("WeaponSlot").text);
		// Each pair is one grab and one place: first from the clicks, then from the drag and drop.
		Assert.Equal(new[] { "grab", "place", "grab", "place" }, NGUITools.playedSounds);
	}

	[Fact]
	public void SlotsRefuseItemsOfAnotherSlotAndSwapWithOccupiedPlaces()
	{
		Play.Start();
		// The shield is picked up and refused by the weapon slot. The error sound plays and the
		// shield stays in hand.
		Play.Do("load Inventory", "run 1", "click ShieldSlot", "click WeaponSlot");
		Assert.Equal("Round Shield", UIItemSlot.draggedItem.baseItem.name);
		Assert.Equal("Sword", Get<InvEquipment>("Hero").GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal("error", NGUITools.playedSounds.Last());

		// The shield goes into bag 3 and the boots are picked up. Dropping the boots on the
		// occupied bag 3 swaps them, so the shield is held again.
		Play.Do("click Bag 3", "click BootsSlot", "click Bag 3");
		Assert.Equal("Round Shield", UIItemSlot.draggedItem.baseItem.name);
		Assert.Equal("Boots", Get<UIItemStorage>("Backpack").GetItem(3).baseItem.name);
		Assert.Null(Get<InvEquipment>("Hero").GetItem(InvBaseItem.Slot.Boots));
	}

	[Fact]
	public void RandomItemsAndEquippedItemsHaveLevelsInRange()
	{
		Play.Start();
		Play.Do("load Inventory", "run 1");
		InvEquipment hero = Get<InvEquipment>("Hero");
		// Sixty random rolls give many chances for a level or quality to fall out of range. By the
		// end all seven slots are filled.
		for (int i = 0; i < 60; i++)
		{
			Play.Do("click RandomItem");
			foreach (InvGameItem item in hero.equippedItems.Where(x => x != null))
			{
				Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
				Assert.InRange((int)item.quality, 0, 11);
			}
		}
		Assert.Equal(7, hero.equippedItems.Count(x => x != null));
	}

	// ---- 23. sound and effects ----
	[Fact]
	public void EffectsSceneMusicParticlesCameraFpsAndDoors()
	{
		Play.Start();
		Play.Do("load Effects", "run 1");
		Assert.Contains("Play bgm", Host.Sounds);
		// Holding the mouse axis for one frame turns the camera by 15 degrees.
		Play.Do("axis Mouse X 1", "run 1", "axis Mouse X 0");
		Assert.Equal(15f, GameObject.Find("Main Camera").transform.localEulerAngles.y, 2);

		GameObject visitor = Scenes.Obj("Visitor");
		Scenes.Add<SphereCollider>(visitor);
		Play.Do("run 1");
		Assert.True(Get<Collider>("Door1").enabled);
		// The door colliders stay enabled until the visitor moves within reach.
		visitor.transform.position = new Vector3(0f, 0f, -3f);
		Play.Do("run 2");
		Assert.True(Get<Animation>("Door1").IsPlaying("open"));
		Assert.False(Get<Collider>("Door1").enabled || Get<Collider>("Door2").enabled);

		Play.Do("wait 1.2");
		Assert.StartsWith("FPS : 3", Host.GUILabels.Single());
		Assert.True(Gone("Spark") && Gone("Sparks") && !Gone("Smoke"));
		Assert.True(GameObject.Find("Worldmap").transform.eulerAngles.y > 3f);

		// F12 clears the FPS label and removes the remaining smoke.
		Play.Do("key F12", "wait 0.5");
		Assert.Empty(Host.GUILabels);
		Assert.True(Gone("Smoke"));
	}

	[Fact]
	public void SoundManagerPlaysByIdAndParticlesExpire()
	{
		Play.Start();
		Play.Do("load Effects", "run 1");
		SoundManager.PlayAudioAtPoint(new Vector3(1f, 2f, 3f), "hit");
		// An empty ID plays nothing. An unknown ID also plays nothing but logs an error. Skip(1)
		// leaves out the music started by the scene load.
		SoundManager.PlayAudioAtPoint(Vector3.zero, "");
		SoundManager.PlayAudioAtPoint(Vector3.zero, "nope");
		SoundManager.PlayMe(Get<AudioSource>("BGM"), "door");
		Assert.Equal(new[] { "PlayClipAtPoint hit (1.0, 2.0, 3.0)", "PlayOneShot door" }, Host.Sounds.Skip(1));
		Assert.Contains("Invalid audio ID :nope", string.Join("\n", Host.Logs));

		ParticleManager.SpawnHitParticle(new Vector3(5f, 0f, 0f));
		GameObject hit = GameObject.Find("HitSpark(Clone)");
		Assert.Equal(5f, hit.transform.position.x);
		// The hit spark is gone after 0.6 seconds.
		Play.Do("wait 0.6");
		Assert.True(Gone("HitSpark(Clone)"));
	}

	[Fact]
	public void EndingFromTheLastLevelPlaysVideoThenTitle()
	{
		Play.Start();
		Assert.Equal("Ending", LevelProgression.S_GetLevel(1, 1).postLevelScene);
		// After 4.5 seconds the movie has started but the scene has not changed. One more second
		// brings the title and logs the ending achievement.
		Play.Do("load Ending", "wait 4.5");
		Assert.Equal("Ending", Play.Scene);
		Assert.Contains("PlayFullScreenMovie Ending.mp4", Host.Logs);
		Play.Do("wait 1");
		Assert.Equal("Title", Play.Scene);
		Assert.Contains(Host.Logs, l => l.Contains("ACHIEVEMENT_ID_ENDING"));
	}
}
