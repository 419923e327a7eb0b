// Stand-in for NGUI's NGUITools: the helpers the scripts call. Sounds are recorded, not heard.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Names of the clips played so far (stand-in record; cleared by Host.Reset).</summary>
	public static readonly List<string> playedSounds = new List<string>();

	static NGUITools() { Host.ResetExtras += () => playedSounds.Clear(); }

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}

	public static void PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		if (clip == null || volume <= 0.01f) return;
		playedSounds.Add(clip.name);
	}
}
