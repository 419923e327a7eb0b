using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game afresh for a test: a clean engine, a new data folder, the first scene.
/// </summary>
public static class Play
{
	public static void Start()
	{
		Host.EchoLogs = false;
		Host.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_DATA_DIR", dir);
		PlayerPrefs.Reload();
		SceneLoaderController.isLoading = false;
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
}
