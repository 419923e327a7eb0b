// Stand-in for Unity's audio (AudioSource, AudioClip): no sound; each play is recorded in
// Host.Sounds, and a source reads as playing for its clip's length. A source with playOnAwake and a
// clip starts playing in the frame its object first comes alive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		/// <summary>Sounds played, oldest first: "Play name", "PlayOneShot name", "PlayClipAtPoint name (x, y, z)", "Stop name".</summary>
		public static readonly List<string> Sounds = new List<string>();
	}

	internal static class SoundLog
	{
		static SoundLog() { Host.ResetExtras += () => Host.Sounds.Clear(); }
		internal static void Record(string what) { Host.Sounds.Add(what); }
	}

	/// <summary>A placeholder clip: a name and a length in seconds.</summary>
	public partial class AudioClip
	{
		public float length { get; set; } = 1f;
		AudioClip() { }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public partial class AudioSource
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		[NonSerialized] float playingUntil = -1f;

		static readonly List<AudioSource> waking = new List<AudioSource>();
		static AudioSource()
		{
			Host.ResetExtras += () => waking.Clear();
			Host.FrameStep += () =>
			{
				foreach (AudioSource s in waking.ToArray())
				{
					if (s.destroyed || s.gameObject == null || s.gameObject.destroyed || s.gameObject.isPrefab) { waking.Remove(s); continue; }
					if (!s.isActiveAndEnabled) continue;
					waking.Remove(s);
					if (s.playOnAwake && s.clip != null) s.Play();
				}
			};
		}
		public AudioSource() { waking.Add(this); }

		static string Name(AudioClip c) => c != null ? c.name : "(none)";
		public void Play()
		{
			SoundLog.Record("Play " + Name(clip));
			playingUntil = clip == null ? -1f : loop ? float.PositiveInfinity : Time.time + clip.length / Math.Max(pitch, 0.01f);
		}
		public void Stop() { if (isPlaying) SoundLog.Record("Stop " + Name(clip)); playingUntil = -1f; }
		public bool isPlaying => Time.time < playingUntil;
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { SoundLog.Record("PlayOneShot " + Name(clip)); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { SoundLog.Record("PlayClipAtPoint " + Name(clip) + " " + position); }
	}
}
