using System;
using UnityEngine;

/// <summary>
/// Builds, in code, each scene the game names: objects with the game's components and the
/// inspector values the code reads. Art is left out.
/// </summary>
public static partial class Scenes
{
	public const string First = "Title";

	public static void RegisterAll()
	{
		Host.RegisterScene("Title", Title);
		Host.RegisterScene("SceneLoader", SceneLoader);
		RegisterLevelScenes();
		RegisterTownScenes();
		RegisterEndlessScenes();
		RegisterGridScenes();
		RegisterExtraScenes();
	}

	// Each area's scenes are in a file of its own (Scenes.Level.cs, Scenes.Town.cs, ...).
	static partial void RegisterLevelScenes();
	static partial void RegisterTownScenes();
	static partial void RegisterEndlessScenes();
	static partial void RegisterGridScenes();
	static partial void RegisterExtraScenes();
	/// <summary>Objects that an area adds to the title scene.</summary>
	static partial void TitleExtras(GameObject root);

	/// <summary>A new object, under a parent when one is given.</summary>
	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>Adds a component and sets its inspector values.</summary>
	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	static void Title()
	{
		Add<SaveManager>(Obj("SaveManager"));
		GameObject root = Obj("Title");
		MainMenu(root);
		TitleExtras(root);
	}

	static void SceneLoader()
	{
		GameObject root = Obj("UI Root");
		SceneLoaderController loader = Add<SceneLoaderController>(Obj("SceneLoader", root.transform));
		loader.loadingBar = Add<UISprite>(Obj("LoadingBar", root.transform));
		GameObject tap = Obj("TapToContinue", root.transform);
		Add<UILabel>(tap, l => l.text = "Tap to continue");
		UIButton button = Add<UIButton>(tap);
		EventDelegate.Add(button.onClick, loader.OnTapToContinue);
		loader.tapToContGO = tap;
	}
}
