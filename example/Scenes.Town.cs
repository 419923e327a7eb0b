/*
 * Builds the town scenes, the story scenes and the title's main-menu objects in code, and
 * registers the town and story builders with Host by scene name. Buttons call their targets'
 * methods through NGUI EventDelegates that name the method as a string, so each name here must
 * match a method on the target component. The townSkills table drives the skill window: each entry
 * becomes one SkillGroup, one hidden icon for each level and one skill button. Private fields that
 * the inspector would set are filled in by reflection through SetPrivate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The towns of Resources/LevelProgression.xml (skill window, quest window, coins), the first-visit
/// intro, the post-level story, and the title's main-menu parts (sign-in, tap to start, reset).
/// </summary>
public static partial class Scenes
{
	/// <summary>Skills on sale in the towns: id, then the price of each level's upgrade.</summary>
	static readonly (string id, int[] prices)[] townSkills =
	{
		("hp", new[] { 10, 20, 30, 40, 0 }),
		("atk", new[] { 15, 25, 35, 45, 55, 0 }),
		("speed", new[] { 20, 40, 0 }),
		("special01", new[] { 10, 20, 30, 40, 50, 0 }),
		("special02", new[] { 20, 30, 40, 50, 60, 0 }),
	};

	/// <summary>
	/// Town(0, 2) builds town index 0, shown as "Town 1", with two quest pages.
	/// </summary>
	static partial void RegisterTownScenes()
	{
		Host.RegisterScene("Town1", () => Town(0, 2));
		Host.RegisterScene("Town2", () => Town(1, 2));
		Host.RegisterScene("Town1Intro", () => Story("Town1Intro", "Welcome to the first town.", "Guard the crystal!"));
		Host.RegisterScene("PostLv1", () => Story("PostLv1", "The first wave is beaten.", "Back to town."));
	}

	/// <summary>The title's main menu: sign-in, tap to start, the reset dialog.</summary>
	static void MainMenu(GameObject root)
	{
		// The same GoogleService is handed to the reset dialog, so ResetProgress works with the
		// sign-in object of this menu.
		GoogleService service = Add<GoogleService>(Obj("GoogleService", root.transform), g => g.MainMenu = true);
		Add<DisableClick>(Obj("TapToStart", root.transform));
		ResetDialog(root.transform, service);
	}

	/// <summary>A button that runs a method of a component when clicked.</summary>
	public static UIButton Button(string name, Transform parent, MonoBehaviour target, string method, string caption = null)
	{
		GameObject go = Obj(name, parent);
		// With no caption the label shows the object's name, so Button("AcceptReset") alone would
		// read "AcceptReset".
		Add<UILabel>(go, l => l.text = caption ?? name);
		UIButton button = Add<UIButton>(go);
		// The method is found by its name when the delegate runs, so renaming the target's method
		// means changing this string too.
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	static UILabel Label(string name, Transform parent, string text = "")
	{
		return Add<UILabel>(Obj(name, parent), l => l.text = text);
	}

	static void ResetDialog(Transform parent, GoogleService service)
	{
		GameObject dialog = Obj("ResetDialog", parent);
		UILabel inputLabel = Label("ResetInputLabel", dialog.transform, "type RESET");
		ResetProgress reset = Add<ResetProgress>(dialog);
		// Both private fields are set by reflection before the input's onChange is wired to
		// OnTyping.
		SetPrivate(reset, "service", service);
		SetPrivate(reset, "inputLabel", inputLabel);
		// The input writes into inputLabel, the same label that ResetProgress holds.
		UIInput input = Add<UIInput>(Obj("ResetInput", dialog.transform), i => i.label = inputLabel);
		input.onChange.Add(new EventDelegate(reset, "OnTyping"));
		Button("AcceptReset", dialog.transform, reset, "AcceptButton", "Accept");
	}

	/// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
	public static void SetPrivate(object target, string field, object value)
	{
		// If no private instance field has this name, GetField returns null and SetValue throws a
		// NullReferenceException.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	static void Town(int townIdx, int levelCount)
	{
		Transform ui = Obj("UI Root").transform;
		Label("TownName", ui, "Town " + (townIdx + 1));

		// Skill window: a page of labels, one button a skill, a buy button.
		SkillWindowController skills = Add<SkillWindowController>(Obj("SkillWindow", ui));
		skills.levelText = Label("SkillLevel", skills.transform);
		skills.costText = Label("SkillCost", skills.transform);
		skills.descText = Label("SkillDesc", skills.transform);
		skills.descNextLvlText = Label("SkillNextDesc", skills.transform);
		skills.currCoin = Label("Coins", ui);
		List<SkillWindowController.SkillGroup> groups = new List<SkillWindowController.SkillGroup>();
		foreach (var (id, prices) in townSkills)
		{
			// There is one SkillInfo for each price, so "hp" with five prices gets levels 0 to 4,
			// and the last level's price is 0.
			SkillWindowController.SkillGroup group = new SkillWindowController.SkillGroup { skillId = id, skillInfo = new SkillWindowController.SkillGroup.SkillInfo[prices.Length] };
			for (int lvl = 0; lvl < prices.Length; lvl++)
			{
				GameObject icon = Obj(id + "_icon" + lvl, skills.transform);
				// Each level's icon starts hidden and is named by skill and level, for example
				// "hp_icon2".
				icon.SetActive(false);
				// For "hp" at level 2 the description is "hp level 2" and nextLevel is "hp level
				// 3". For the last level, nextLevel names a level past the end of the table.
				group.skillInfo[lvl] = new SkillWindowController.SkillGroup.SkillInfo { priceToNextLevel = prices[lvl], displayGOByLevel = new[] { icon }, description = id + " level " + lvl, nextLevel = id + " level " + (lvl + 1) };
			}
			groups.Add(group);
			TownSkillButton skillButton = Add<TownSkillButton>(Obj("Skill_" + id, skills.transform), b => b.skillId = id);
			Add<UILabel>(skillButton.gameObject, l => l.text = id);
			Add<UIButton>(skillButton.gameObject).onClick.Add(new EventDelegate(skillButton, "ClickMe"));
		}
		// The groups keep the order of townSkills.
		skills.skillGroups = groups.ToArray();
		Button("BuySkill", skills.transform, skills, "TryBuySkill", "Buy");

		// Skill type choice.
		ButtonSelection selection = Add<ButtonSelection>(Obj("SkillType", ui));
		selection.typeA = Label("SkillTypeA", selection.transform, "Type A").gameObject;
		selection.typeB = Label("SkillTypeB", selection.transform, "Type B").gameObject;
		Button("SwitchSkillType", selection.transform, selection, "SkillButton", "Switch type");

		// Quest window: one page a level, faded in and out.
		QuestWindowController quest = Add<QuestWindowController>(Obj("QuestWindow", ui), q => q.townNum = townIdx);
		// There is one page for each level. Page i's Play button calls "LoadLvl" + (i + 1), so
		// QuestWindowController needs LoadLvl1 up to LoadLvl{levelCount}.
		quest.levels = new GameObject[levelCount];
		for (int i = 0; i < levelCount; i++)
		{
			GameObject page = Obj("QuestPage" + (i + 1), quest.transform);
			// Each page starts fully transparent. Its tween fades it from 0 to 1 over 0.2 s, but
			// it stays disabled until something enables it.
			Add<UIWidget>(page, w => w.alpha = 0f);
			Add<TweenAlpha>(page, t => { t.from = 0f; t.to = 1f; t.duration = 0.2f; t.enabled = false; });
			Label("QuestTitle" + (i + 1), page.transform, "Level " + (i + 1));
			Button("PlayLv" + (i + 1), page.transform, quest, "LoadLvl" + (i + 1), "Play");
			quest.levels[i] = page;
		}
		quest.prevButton = Button("QuestPrev", quest.transform, quest, "Prev", "<").gameObject;
		quest.nextButton = Button("QuestNext", quest.transform, quest, "Next", ">").gameObject;
	}

	/// <summary>A story scene: dialog pages whose last Next goes on to the next scene.</summary>
	static void Story(string name, params string[] pages)
	{
		Transform ui = Obj("UI Root").transform;
		DialogController dialog = Add<DialogController>(Obj(name + "Dialog", ui), d => d.loadToHome = true);
		dialog.dialogs = new GameObject[pages.Length];
		// There is one label for each page string, so Story("PostLv1", two texts) gives Page1 and
		// Page2 in order.
		for (int i = 0; i < pages.Length; i++) dialog.dialogs[i] = Label("Page" + (i + 1), dialog.transform, pages[i]).gameObject;
		Button("DialogNext", dialog.transform, dialog, "Next", "Next");
	}
}
