// Stand-in for Unity's legacy Animation (clips by name with a length, no art: Play, CrossFade with
// fades, IsPlaying, states whose time advances once per frame; a finished non-looping clip stops and
// its time reads 0), AnimationClip, AnimationState, and Mecanim's Animator (parameters and the state
// named by Play/CrossFade, recorded only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>A placeholder clip: a name and a length in seconds, set by the scene builder.</summary>
	public partial class AnimationClip
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public AnimationClip() { }
		/// <summary>Stand-in convenience: a named clip of the given length.</summary>
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
	}

	/// <summary>Base of engine-side objects that may be gone: true as a bool when it exists.</summary>
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) => !ReferenceEquals(r, null);
	}

	[Serializable]
	public sealed class AnimationState : TrackedReference
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;
		internal float targetWeight;
		internal float fadeRate;
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

		internal void Stop() { enabled = false; time = 0f; weight = 0f; targetWeight = 0f; fadeRate = 0f; }
		internal WrapMode Wrap(WrapMode fallback)
		{
			WrapMode w = wrapMode != WrapMode.Default ? wrapMode : fallback != WrapMode.Default ? fallback : clip != null ? clip.wrapMode : WrapMode.Default;
			return w == WrapMode.Default ? WrapMode.Once : w;
		}
	}

	public partial class Animation
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] bool autoPlayed;

		public Animation() { EngineFrame.Add(this); }

		// ---- clips ----
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = states.FirstOrDefault(x => x.name == newName);
			if (s == null) { s = new AnimationState { name = newName }; states.Add(s); }
			s.clip = clip;
		}

		/// <summary>The state of the named clip, or null when there is none. The default clip has a state too.</summary>
		public AnimationState this[string name] { get { AutoPlay(); return State(name); } }
		AnimationState State(string name)
		{
			if (name == null) return null;
			AnimationState s = states.FirstOrDefault(x => x.name == name);
			if (s == null && clip != null && clip.name == name) { s = new AnimationState { name = name, clip = clip }; states.Add(s); }
			return s;
		}

		// ---- playing ----
		public bool isPlaying { get { AutoPlay(); return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AutoPlay(); AnimationState s = State(name); return s != null && s.enabled; }

		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		/// <summary>Plays at once, stopping the others (there is one layer); a clip already playing goes on without rewinding.</summary>
		public bool Play(string name, PlayMode mode)
		{
			autoPlayed = true;
			AnimationState s = State(name);
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) o.Stop();
			s.enabled = true; s.weight = 1f; s.targetWeight = 1f; s.fadeRate = 0f;
			return true;
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string name, float fadeLength) { CrossFade(name, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>Fades the clip in and the others out over fadeLength; a clip already playing is not rewound.</summary>
		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			autoPlayed = true;
			AnimationState s = State(name);
			if (s == null) return;
			foreach (AnimationState o in states)
				if (o != s && o.enabled) Fade(o, 0f, fadeLength);
			s.enabled = true;
			Fade(s, 1f, fadeLength);
		}
		static void Fade(AnimationState s, float to, float fadeLength)
		{
			s.targetWeight = to;
			if (fadeLength <= 0f) { s.weight = to; s.fadeRate = 0f; if (to <= 0f) s.Stop(); }
			else s.fadeRate = 1f / fadeLength;
		}
		public void Stop() { autoPlayed = true; foreach (AnimationState s in states) s.Stop(); }

		/// <summary>Plays the default clip the first time the object is live, as the player does on enable.</summary>
		void AutoPlay()
		{
			if (autoPlayed || !playAutomatically || clip == null || !EngineFrame.Live(this)) return;
			autoPlayed = true;
			Play(clip.name);
		}

		/// <summary>One frame: enabled states advance and fade; a non-looping clip past its end stops (time 0).</summary>
		internal void Step(float dt)
		{
			AutoPlay();
			foreach (AnimationState s in states.ToList())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.fadeRate > 0f)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * dt);
					if (s.weight == s.targetWeight) s.fadeRate = 0f;
					if (s.weight <= 0f && s.targetWeight <= 0f) { s.Stop(); continue; }
				}
				WrapMode w = s.Wrap(wrapMode);
				if (w == WrapMode.Once && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) s.Stop();
				else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
	}

	/// <summary>Mecanim stand-in: no state machine; it keeps its parameters and the state last named by Play or CrossFade.</summary>
	public partial class Animator
	{
		public float speed = 1f;
		[NonSerialized] Dictionary<string, float> floats;
		[NonSerialized] HashSet<string> triggers;
		string state = string.Empty;
		float stateStart;

		Dictionary<string, float> Floats => floats ?? (floats = new Dictionary<string, float>());
		HashSet<string> Triggers => triggers ?? (triggers = new HashSet<string>());

		public void SetFloat(string name, float value) { Floats[name] = value; }
		public float GetFloat(string name) => Floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetTrigger(string name) { Triggers.Add(name); }
		public void ResetTrigger(string name) { Triggers.Remove(name); }
		/// <summary>Host side: whether a trigger is set and not yet reset.</summary>
		public bool IsTriggerSet(string name) => Triggers.Contains(name);

		public void CrossFade(string stateName, float transitionDuration, int layer = -1) { state = stateName; stateStart = Time.time; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { stateName = state, normalizedTime = (Time.time - stateStart) * speed, length = 1f };
	}
}
