using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, opens the first one, then runs typed commands and prints
/// what the game shows. Type "help" for the commands.
/// </summary>
public static class Program
{
	const float Frame = 1f / 30f;

	public static void Main()
	{
		Scenes.RegisterAll();
		Host.LoadScene(Scenes.First);
		Host.Frame(Frame);
		Console.WriteLine("Scene: " + Application.loadedLevelName + "  (type help)");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
		}
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Runs one command; the tests drive the game with the same commands.</summary>
	public static void Run(string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		switch (a[0])
		{
			case "help":
				Console.WriteLine("key <Key> | keydown <Key> | keyup <Key> | axis <name> <value> | touch <id> <x> <y> <began|moved|ended>\n" +
					"tap | click <object> | event <object> <OnClick|OnPress|OnDrag|OnDrop> | input <object> <text>\n" +
					"gui <button label> | type <field> <text>\n" +
					"lang <language> | goto <scene> [tap|notap] | load <scene>\n" +
					"run <frames> | wait <seconds> | state | quit");
				break;
			case "key": Host.PressKey(Key(a[1])); Host.Frame(Frame); Host.ReleaseKey(Key(a[1])); Host.Frame(Frame); break;
			case "keydown": Host.PressKey(Key(a[1])); break;
			case "keyup": Host.ReleaseKey(Key(a[1])); break;
			case "axis": Host.SetAxis(Words(a, 1, a.Length - 1), F(a[^1])); break;
			case "touch": Host.Touch(int.Parse(a[1]), new Vector2(F(a[2]), F(a[3])), (TouchPhase)Enum.Parse(typeof(TouchPhase), a[4], true)); Host.Frame(Frame); break;
			case "tap":
				Host.SetMouse(0, true, new Vector3(Screen.width / 2f, Screen.height / 2f)); Host.Frame(Frame);
				Host.SetMouse(0, false, new Vector3(Screen.width / 2f, Screen.height / 2f)); Host.Frame(Frame);
				break;
			case "input": GameObject.Find(a[1]).GetComponent<UIInput>().value = Words(a, 2, a.Length); Host.Frame(Frame); break;
			case "click": Event(Words(a, 1, a.Length), "OnClick"); break;
			case "event": Event(Words(a, 1, a.Length - 1), a[^1]); break;
			case "gui": Host.ClickGUI(string.Join(" ", a.Skip(1))); Host.Frame(Frame); break;
			case "type": { int k = FieldWords(a); Host.TypeGUI(Words(a, 1, k), Words(a, k, a.Length)); Host.Frame(Frame); break; }
			case "lang": I2.Loc.LocalizationManager.CurrentLanguage = a[1]; Host.Frame(Frame); break;
			case "goto": SceneLoaderController.LoadScene(a[1], true, a.Length < 3 || a[2] != "notap"); Host.Frame(Frame); break;
			case "load": Host.LoadScene(a[1]); Host.Frame(Frame); break;
			case "run": Host.RunFrames(int.Parse(a[1]), Frame); break;
			case "wait": Host.RunSeconds(F(a[1]), Frame); break;
			case "state": Console.WriteLine(State()); break;
			default: Console.WriteLine("? " + a[0]); break;
		}
	}

	/// <summary>Words from..to-1 joined: object and axis names may hold spaces ("Bag 0", "Mouse X").</summary>
	static string Words(string[] a, int from, int to) => string.Join(" ", a.Skip(from).Take(to - from));

	/// <summary>End of the field's key in "type": the longest run of words naming a field shown ("Town Scene#2"), else one word.</summary>
	static int FieldWords(string[] a)
	{
		for (int k = a.Length - 1; k > 2; k--) if (Host.GUIFields.ContainsKey(Words(a, 1, k))) return k;
		return 2;
	}

	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

	static void Event(string objectName, string eventName)
	{
		GameObject go = GameObject.Find(objectName);
		if (go == null) { Console.WriteLine("no active object " + objectName); return; }
		if (!Host.SendNGUI(go, eventName, eventName == "OnPress" ? (object)true : eventName == "OnDrag" ? Vector2.zero : null)) { Console.WriteLine("object " + objectName + " is not visible"); return; }
		Host.Frame(Frame);
	}

	/// <summary>What the game shows: the scene's name, labels, bars, texts and panels, where things stand and face, grid enemies' health, doors.</summary>
	public static string State()
	{
		string s = "Scene: " + Application.loadedLevelName + (Time.timeScale != 1f ? "  (time scale " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture) + ")" : "");
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.isVisible)) s += "\n  " + l.name + ": " + l.text;
		foreach (UISprite b in UnityEngine.Object.FindObjectsOfType<UISprite>().Where(b => b.isVisible)) s += "\n  " + b.name + ": " + b.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
		foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()) s += "\n  " + t.name + ": " + t.text;
		foreach (GUITextMgr m in UnityEngine.Object.FindObjectsOfType<GUITextMgr>())
			foreach (GUITextObj t in m.Texts.Where(t => t.Enabled)) s += "\n  text: " + t.Text;
		foreach (HUDText h in UnityEngine.Object.FindObjectsOfType<HUDText>())
			foreach (HUDText.Entry e in h.entries) s += "\n  " + h.name + " shows " + e.text;
		FieldInfo barWidth = typeof(BarUI).GetField("barWidth", BindingFlags.Instance | BindingFlags.NonPublic);   // the full bar, read at Start
		foreach (BarUI b in UnityEngine.Object.FindObjectsOfType<BarUI>())
			s += "\n  " + b.name + ": " + ((b.leftBar.Width + b.centerBar.Scale.x + b.rightBar.Width) / (float)barWidth.GetValue(b)).ToString("0.00", CultureInfo.InvariantCulture);
		// Position and facing (Euler angles) of the player, the main camera and the objects that turn.
		GameObject player = GameObject.Find("Player");
		Camera main = Camera.main;
		foreach (Transform t in new[] { player != null ? player.transform : null, main != null ? main.transform : null }
			.Concat(UnityEngine.Object.FindObjectsOfType<MouseLook>().Select(m => m.transform))
			.Concat(UnityEngine.Object.FindObjectsOfType<Worldmap>().Select(w => w.transform)).Where(t => t != null).Distinct())
			s += "\n  " + t.name + " at " + t.position + " facing " + t.eulerAngles;
		foreach (Enemy e in UnityEngine.Object.FindObjectsOfType<Enemy>())
			s += "\n  " + e.name + " at " + e.transform.position + " health " + e.hp.currentHealth.ToString("0.#", CultureInfo.InvariantCulture);
		foreach (Door d in UnityEngine.Object.FindObjectsOfType<Door>()) s += "\n  " + d.name + ": " + (d.GetComponent<Collider>().enabled ? "closed" : "open");
		foreach (string g in Host.GUILabels) s += "\n  gui " + g;
		if (Host.Sounds.Count > 0) s += "\n  sounds: " + string.Join(", ", Host.Sounds.Skip(Math.Max(0, Host.Sounds.Count - 5)));
		return s;
	}
}
