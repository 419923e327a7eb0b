// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption) and the TextAnchor and
// TextAlignment enums: nothing is drawn. Once per frame (Host.GuiFrame) OnGUI runs on every live,
// enabled, started MonoBehaviour; what it shows is recorded in Host.GUILabels and Host.GUIFields.
// Layout calls are no-ops.
//
// Clicks: Host.ClickGUI("Save") makes the first Button or Toggle labelled "Save" in the next OnGUI
// pass report a click; "Save#2" names the second one with that label in the pass.
// Typing: a TextField's key is the text of the Label shown just before it ("currTownIdx"), with
// "#n" for the n-th field after that same label ("Town Scene#2"); "#n" alone is the n-th TextField
// of the pass. Host.TypeGUI(key, text) makes that field return text (cut to its maxLength) in the
// next pass. Clicks and typing not used in that pass are dropped.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public sealed class GUILayoutOption
	{
		internal readonly float width;
		internal GUILayoutOption(float width) { this.width = width; }
	}

	public static partial class Host
	{
		/// <summary>Clicks the IMGUI Button or Toggle with this label ("label" or "label#n") in the next OnGUI pass.</summary>
		public static void ClickGUI(string label) { ImGui.clicks.Add(label); }
		/// <summary>Types text into the IMGUI TextField with this key ("label", "label#n" or "#n") in the next OnGUI pass.</summary>
		public static void TypeGUI(string fieldKey, string text) { ImGui.typed[fieldKey] = text; }
		/// <summary>What the last OnGUI pass showed, in order: labels as is (empty ones left out), buttons as "[label]",
		/// toggles as "[x] label" or "[ ] label", text fields as "key: \"value\"".</summary>
		public static IReadOnlyList<string> GUILabels => ImGui.shown;
		/// <summary>The text fields of the last OnGUI pass by key ("label", "label#n" or "#n").</summary>
		public static IReadOnlyDictionary<string, string> GUIFields => ImGui.fieldsShown;
	}

	internal static class ImGui
	{
		internal static readonly List<string> clicks = new List<string>();
		internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		internal static List<string> shown = new List<string>();
		internal static Dictionary<string, string> fieldsShown = new Dictionary<string, string>();
		static List<string> current = new List<string>();
		static Dictionary<string, string> fields = new Dictionary<string, string>();
		static readonly Dictionary<string, int> clickCounts = new Dictionary<string, int>();
		static readonly Dictionary<string, int> fieldCounts = new Dictionary<string, int>();
		static int fieldNumber;
		static string lastLabel;

#pragma warning disable CA2255 // runs when the UnityEngine assembly loads, before any frame
		[ModuleInitializer]
		internal static void Init()
		{
			Host.GuiFrame += Frame;
			Host.ResetExtras += Reset;
		}
#pragma warning restore CA2255

		static void Reset()
		{
			clicks.Clear(); typed.Clear();
			shown = new List<string>(); fieldsShown = new Dictionary<string, string>();
		}

		static void Frame()
		{
			current = new List<string>(); fields = new Dictionary<string, string>();
			clickCounts.Clear(); fieldCounts.Clear(); fieldNumber = 0; lastLabel = null;
			foreach (MonoBehaviour b in Host.Live())
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Host.Call(b, "OnGUI");
			shown = current; fieldsShown = fields;
			clicks.Clear(); typed.Clear();
		}

		internal static void Label(string text)
		{
			if (!string.IsNullOrEmpty(text)) current.Add(text);
			lastLabel = string.IsNullOrEmpty(text) ? null : text;
		}

		internal static bool Clicked(string text)
		{
			text = text ?? string.Empty;
			clickCounts.TryGetValue(text, out int n);
			clickCounts[text] = ++n;
			string key = clicks.Contains(text + "#" + n) ? text + "#" + n : n == 1 && clicks.Contains(text) ? text : null;
			if (key == null) return false;
			clicks.Remove(key);
			return true;
		}

		internal static bool Button(string text)
		{
			current.Add("[" + text + "]");
			return Clicked(text);
		}

		internal static bool Toggle(bool value, string text)
		{
			if (Clicked(text)) value = !value;
			current.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		internal static string TextField(string value, int maxLength)
		{
			fieldNumber++;
			string label = lastLabel;
			lastLabel = null;
			int n = 0;
			if (label != null) { fieldCounts.TryGetValue(label, out n); fieldCounts[label] = ++n; }
			string numberKey = "#" + fieldNumber;
			string key = label == null ? numberKey : n == 1 ? label : label + "#" + n;
			foreach (string k in new[] { numberKey, label == null ? null : label + "#" + n, n == 1 ? label : null })
				if (k != null && typed.TryGetValue(k, out string text))
				{
					typed.Remove(k);
					value = maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
					break;
				}
			value = value ?? string.Empty;
			current.Add(key + ": \"" + value + "\"");
			fields[key] = value;
			if (key != numberKey) fields[numberKey] = value;
			return value;
		}
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { ImGui.Label(text); }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) => new GUILayoutOption(width);

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { ImGui.Label(text); }
		public static bool Button(string text, params GUILayoutOption[] options) => ImGui.Button(text);
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => ImGui.Toggle(value, text);
		public static string TextField(string text, params GUILayoutOption[] options) => ImGui.TextField(text, -1);
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => ImGui.TextField(text, maxLength);
	}
}
