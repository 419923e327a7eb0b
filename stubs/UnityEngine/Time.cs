// Stand-in for Unity's Time, Debug, Screen and the yield instructions.
using System;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; private set; }
		public static float timeSinceLevelLoad => time - levelStart;
		public static float unscaledTime => realtimeSinceStartup;
		/// <summary>
		/// Here this advances only in BeginFrame, so it stays fixed within a frame and equals
		/// unscaledTime, unlike Unity, where it reads the real clock at each call.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		static float levelStart;
		internal static void LevelLoaded() { levelStart = time; }
		internal static void BeginFrame(float dt)
		{
			// No cap is applied to the frame time here, unlike Unity, which clamps deltaTime to
			// Time.maximumDeltaTime.
			unscaledDeltaTime = dt; deltaTime = dt * timeScale; time += deltaTime; realtimeSinceStartup += dt; frameCount++;
		}
		internal static void Reset() { deltaTime = 0; unscaledDeltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; time = 0; realtimeSinceStartup = 0; frameCount = 0; levelStart = 0; }
	}

	public static partial class Debug
	{
		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			Host.Logs.Add(line);
			if (Host.EchoLogs) Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}

	public static partial class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public class YieldInstruction { internal string name; }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
