// Stand-in for the WeaponTrail effect (a blade's swoosh): its owner drives it. `time` is how long a
// point stays in the trail; StartTrail and FadeOut tween it up or down to 0, UpdateTrail advances
// the tween and drops old points, Itterate adds a point where the blade is. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
	public float time;

	float tweenFrom, tweenTo, tweenLength, tweenElapsed;
	bool tweening;
	readonly List<(float at, Vector3 position)> points = new List<(float, Vector3)>();

	public void StartTrail(float timeToTweenTo, float fadeInTime) { Tween(timeToTweenTo, fadeInTime); }
	public void FadeOut(float fadeTime) { Tween(0f, fadeTime); }

	void Tween(float to, float length)
	{
		tweenFrom = time; tweenTo = to; tweenLength = length; tweenElapsed = 0f;
		tweening = true;
		if (length <= 0f) { time = to; tweening = false; }
	}

	public void Itterate(float itterateTime) { points.Add((itterateTime, transform.position)); }
	public void ClearTrail() { points.Clear(); }

	public void UpdateTrail(float currentTime, float deltaTime)
	{
		if (tweening)
		{
			tweenElapsed += deltaTime;
			float k = Mathf.Clamp01(tweenElapsed / tweenLength);
			time = tweenFrom + (tweenTo - tweenFrom) * k;
			if (k >= 1f) tweening = false;
		}
		points.RemoveAll(p => p.at < currentTime - time);
	}
}
