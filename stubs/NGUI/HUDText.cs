// Stand-in for NGUI's HUDText: floating texts over a unit. Each added entry stays for its stay
// time, then rises and fades out over fadeDuration and is dropped; the shown entries can be read.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float stay;
		/// <summary>Seconds since it was added.</summary>
		public float age;
		/// <summary>How far it has risen, in UI units.</summary>
		public float offset;
		public float alpha = 1f;
	}

	public int fontSize = 20;
	/// <summary>Seconds an entry takes to fade out after its stay.</summary>
	public float fadeDuration = 1f;
	/// <summary>How far an entry rises while it fades.</summary>
	public float riseDistance = 40f;

	readonly List<Entry> mList = new List<Entry>();

	/// <summary>The entries shown now, newest first.</summary>
	public IList<Entry> entries => mList.AsReadOnly();

	/// <summary>True while any entry is shown.</summary>
	public bool isVisible => mList.Count > 0;

	public void Add(object obj, Color c, float stayDuration)
	{
		if (!enabled || obj == null) return;
		mList.Insert(0, new Entry { text = obj.ToString(), color = c, stay = stayDuration });
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		for (int i = mList.Count - 1; i >= 0; --i)
		{
			Entry e = mList[i];
			e.age += dt;
			float fading = e.age - e.stay;
			if (fading <= 0f) continue;
			if (fading >= fadeDuration) { mList.RemoveAt(i); continue; }
			float f = fadeDuration > 0f ? fading / fadeDuration : 1f;
			e.alpha = 1f - f;
			e.offset = riseDistance * f;
		}
	}
}
