// Stand-in for Unity's Input: keys, axes, mouse and touches as the host sets them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Members count up from zero here, unlike Unity's KeyCode values (Return is 13, A is 97), so
	/// integer casts don't match Unity.
	/// </summary>
	public enum KeyCode
	{
		None, Return, Escape, Space, Tab, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Mouse0, Mouse1
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static partial class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		/// <summary>
		/// Takes enum member names in any case, so Unity key names such as "left shift" give false,
		/// and an unknown name gives false where Unity throws.
		/// </summary>
		public static bool GetKey(string key) => Enum.TryParse(key, true, out KeyCode k) && GetKey(k);
		public static bool GetKeyDown(string key) => Enum.TryParse(key, true, out KeyCode k) && GetKeyDown(k);
		public static bool anyKey => held.Count > 0 || mouse.Any(m => m);
		public static bool anyKeyDown => down.Count > 0 || mouseDown.Any(m => m);
		/// <summary>
		/// Gives the host-set value with no smoothing and 0 for an unset axis, where Unity throws;
		/// GetAxisRaw keeps only its sign, so an analog 0.5 reads 1.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
		public static float GetAxisRaw(string name) => Math.Sign(GetAxis(name));
		public static bool GetButton(string name) => GetAxis(name) != 0f;
		public static bool GetMouseButton(int b) => mouse[b];
		public static bool GetMouseButtonDown(int b) => mouseDown[b];
		public static bool GetMouseButtonUp(int b) => mouseUp[b];
		public static int touchCount => touchList.Count;
		public static Touch GetTouch(int i) => touchList[i];
		public static Touch[] touches => touchList.ToArray();

		// ---- host side ----
		internal static void PressKey(KeyCode k) { if (held.Add(k)) down.Add(k); }
		internal static void ReleaseKey(KeyCode k) { if (held.Remove(k)) up.Add(k); }
		internal static void SetAxis(string name, float v) { axes[name] = v; }
		internal static void SetMouse(int b, bool pressed, Vector3 position)
		{
			mousePosition = position;
			if (pressed && !mouse[b]) mouseDown[b] = true;
			if (!pressed && mouse[b]) mouseUp[b] = true;
			mouse[b] = pressed;
		}
		internal static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = touchList.FindIndex(t => t.fingerId == fingerId);
			Touch touch = new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1, deltaPosition = i >= 0 ? position - touchList[i].position : Vector2.zero };
			if (i >= 0) touchList[i] = touch; else touchList.Add(touch);
		}
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			for (int b = 0; b < 3; b++) { mouseDown[b] = false; mouseUp[b] = false; }
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++) { Touch t = touchList[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touchList[i] = t; }
		}
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); touchList.Clear(); for (int b = 0; b < 3; b++) { mouse[b] = mouseDown[b] = mouseUp[b] = false; } }
	}

	public static partial class Host
	{
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void ReleaseKey(KeyCode key) { Input.ReleaseKey(key); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		public static void SetMouse(int button, bool pressed, Vector3 position) { Input.SetMouse(button, pressed, position); }
		/// <summary>Puts a touch down, moves it or lifts it; it reads Stationary on later frames.</summary>
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase) { Input.SetTouch(fingerId, position, phase); }
		/// <summary>UICamera's hit test, whether a touch reaches an object (widget visibility); the NGUI stand-in sets it.</summary>
		public static Func<GameObject, bool> NGUIHit;
		/// <summary>Sends an NGUI event (OnClick, OnPress, OnDrag, OnDrop) to an object, as UICamera does;
		/// false, with nothing sent, when a touch can't reach it (inactive, or not visible).</summary>
		public static bool SendNGUI(GameObject target, string eventName, object arg = null)
		{
			if (!target || !target.activeInHierarchy || NGUIHit != null && !NGUIHit(target)) return false;
			Send(target, eventName, arg);
			return true;
		}
	}
}
