// Stand-in for Unity's Application, SceneManager, Scene and AsyncOperation: scenes come from the
// builders registered through Host.RegisterScene.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor }

	public static partial class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string persistentDataPath => PlayerPrefs.Folder;
		/// <summary>The folder that holds Resources/, as Assets/ does in the editor.</summary>
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

		/// <summary>The scene changes at the end of the frame, as in the player.</summary>
		public static void LoadLevel(string name)
		{
			if (!Host.HasScene(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			Host.pendingScene = name;
		}
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation(name);
			Host.pendingAsync = op;
			return op;
		}
		public static bool CanStreamedLevelBeLoaded(string name) => Host.HasScene(name);
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public class AsyncOperation : YieldInstruction
	{
		readonly string scene;
		public bool allowSceneActivation = true;
		public float progress { get; private set; }
		public bool isDone { get; private set; }
		internal AsyncOperation(string scene) { this.scene = scene; }

		/// <summary>Each frame loads a third; with activation held, progress stops at 0.9.</summary>
		internal void Advance()
		{
			progress = Math.Min(0.9f, progress + 0.3f);
			if (progress >= 0.9f && allowSceneActivation)
			{
				Host.pendingAsync = null;
				Host.pendingScene = scene;
				progress = 1f;
				isDone = true;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool IsValid() => !string.IsNullOrEmpty(name);
	}

	public static class SceneManager
	{
		public static void LoadScene(string name) { Application.LoadLevel(name); }
		public static AsyncOperation LoadSceneAsync(string name) => Application.LoadLevelAsync(name);
		public static Scene GetActiveScene() => new Scene { name = Application.loadedLevelName };
	}
}
