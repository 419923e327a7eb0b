// Stand-in for NGUI's UIPlaySound: plays its clip when called (recorded by NGUITools.PlaySound).
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;

	public void Play()
	{
		if (enabled) NGUITools.PlaySound(audioClip, volume, pitch);
	}
}
