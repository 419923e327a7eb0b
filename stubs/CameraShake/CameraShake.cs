// Stand-in for Thinksquirrel's CameraShake (ThinksquirrelSoftware.Utilities): Shake() makes every
// enabled CameraShake move its cameras (its own object when none are set) by a random offset that
// decays over shakeTime seconds of real time, then puts them back. Shakes are counted for the host.
using System.Collections.Generic;
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public Camera[] cameras;
		public Vector3 shakeAmount = new Vector3(0.1f, 0.1f, 0f);
		public float shakeTime = 0.3f;

		/// <summary>How many times Shake was called (stand-in record for the host).</summary>
		public static int ShakeCount;

		static readonly List<CameraShake> shakers = new List<CameraShake>();
		static CameraShake() { Host.ResetExtras += () => { ShakeCount = 0; shakers.Clear(); }; }

		public static bool isShaking
		{
			get { foreach (CameraShake s in shakers) if (s && s.remaining > 0f) return true; return false; }
		}

		public static void Shake()
		{
			ShakeCount++;
			Debug.Log("CameraShake: shake");
			foreach (CameraShake s in shakers.ToArray()) if (s) s.remaining = s.shakeTime;
		}

		float remaining;
		readonly Dictionary<Transform, (Vector3 home, Vector3 placed)> moved = new Dictionary<Transform, (Vector3, Vector3)>();

		void OnEnable() { if (!shakers.Contains(this)) shakers.Add(this); }
		void OnDisable() { shakers.Remove(this); PutBack(); remaining = 0f; }

		IEnumerable<Transform> Targets()
		{
			if (cameras == null || cameras.Length == 0) { yield return transform; yield break; }
			foreach (Camera c in cameras) if (c) yield return c.transform;
		}

		/// <summary>Puts the cameras back where they were, unless something else has moved them since.</summary>
		void PutBack()
		{
			foreach (var m in moved) if (m.Key && m.Key.position == m.Value.placed) m.Key.position = m.Value.home;
			moved.Clear();
		}

		void LateUpdate()
		{
			if (remaining <= 0f) return;
			PutBack();
			remaining -= Time.unscaledDeltaTime;
			if (remaining <= 0f) { remaining = 0f; return; }
			float strength = remaining / shakeTime;
			foreach (Transform t in Targets())
			{
				Vector3 r = Random.insideUnitSphere;
				Vector3 offset = new Vector3(r.x * shakeAmount.x, r.y * shakeAmount.y, r.z * shakeAmount.z) * strength;
				Vector3 home = t.position;
				t.position = home + offset;
				moved[t] = (home, t.position);
			}
		}
	}
}
