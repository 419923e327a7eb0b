// Stand-in for I2 Localization's LocalizationManager (I2.Loc): the term table is the CSV
// Resources/I2Languages.csv next to the program (header "Key,<language>,...", one term a row,
// quoted fields as in CSV); CurrentLanguage is one of its language columns (the first one to
// start with), and changing it raises OnLocalizeEvent. A missing term or empty cell reads null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;

		static List<string> languages;
		static Dictionary<string, string[]> terms;
		static string currentLanguage;

		static LocalizationManager() { Host.ResetExtras += () => { currentLanguage = null; OnLocalizeEvent = null; }; }

		public static string CurrentLanguage
		{
			get { Load(); return currentLanguage; }
			set
			{
				Load();
				if (!languages.Contains(value)) { Debug.LogWarning("I2: no language '" + value + "' in the term table"); return; }
				if (currentLanguage == value) return;
				currentLanguage = value;
				OnLocalizeEvent?.Invoke();
			}
		}

		/// <summary>
		/// Real I2 also takes options here, such as right-to-left fixing (on by default) and an
		/// override language; this stub only looks the term up in the current language's column, so
		/// right-to-left texts come back unfixed.
		/// </summary>
		public static string GetTermTranslation(string term)
		{
			Load();
			if (term == null || !terms.TryGetValue(term, out string[] row)) return null;
			int column = languages.IndexOf(currentLanguage);
			return column >= 0 && column < row.Length && row[column] != string.Empty ? row[column] : null;
		}

		static void Load()
		{
			if (terms == null)
			{
				languages = new List<string>();
				terms = new Dictionary<string, string[]>();
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
				if (File.Exists(path))
				{
					List<List<string>> rows = ParseCsv(File.ReadAllText(path));
					if (rows.Count > 0) languages.AddRange(rows[0].GetRange(1, rows[0].Count - 1));
					for (int i = 1; i < rows.Count; i++)
						if (rows[i].Count > 0 && rows[i][0] != string.Empty) terms[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
				}
				else Debug.LogWarning("I2: term table not found at " + path);
			}
			if (currentLanguage == null && languages.Count > 0) currentLanguage = languages[0];
		}

		static List<List<string>> ParseCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
					row.Add(field.ToString()); field.Clear();
					if (row.Count > 1 || row[0] != string.Empty) rows.Add(row);
					row = new List<string>();
				}
				else field.Append(c);
			}
			row.Add(field.ToString());
			if (row.Count > 1 || row[0] != string.Empty) rows.Add(row);
			return rows;
		}
	}
}
