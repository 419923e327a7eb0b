/*
 * Forces a full garbage collection every frameFreq frames, 30 by default.
 */
using UnityEngine;

class GarbageCollectManager : MonoBehaviour {
	public int frameFreq = 30;

	protected void Update () {
		if(Time.frameCount % frameFreq == 0) {
			System.GC.Collect();
		}
	}
}
