using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game for a test as a new run of the program: a clean engine, the game's
/// statics as at start-up, the first scene.
/// </summary>
public static class Play
{
	/// <summary>A first run, with a new, empty data folder.</summary>
	public static void Start()
	{
		Environment.SetEnvironmentVariable("UNITY_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
		Restart();
	}

	/// <summary>Runs the program again on the same data folder.</summary>
	public static void Restart()
	{
		Host.EchoLogs = false;
		Host.Reset();
		ResetGameStatics();
		PlayerPrefs.Reload();
		Scenes.RegisterAll();
		Host.LoadScene(Scenes.First);
		Host.Frame(1f / 30f);
	}

	/// <summary>Runs commands as typed into the example.</summary>
	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	public static string Scene => Application.loadedLevelName;

	/// <summary>The text of a label in the scene.</summary>
	public static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

	static List<(FieldInfo field, object value)> startValues;

	/// <summary>Statics of the game's own classes (those of src/) go back to their start-up values,
	/// as read before the first run.</summary>
	static void ResetGameStatics()
	{
		if (startValues == null)
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "src", "Game.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			var names = Directory.GetFiles(Path.Combine(dir, "src"), "*.cs").Select(Path.GetFileNameWithoutExtension).ToHashSet();
			startValues = typeof(SaveData).Assembly.GetTypes()
				.Where(t => names.Contains((t.DeclaringType ?? t).Name) && !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly)
				.Select(f => (f, f.GetValue(null))).ToList();
		}
		foreach (var (field, value) in startValues) field.SetValue(null, value);
	}
}
