/*
 * Instantiates particle prefabs at a world position, or parented to an anchor with a local offset.
 * SpawnHitParticle picks one prefab from the hitParticle array of the instance registered in
 * Awake, and does nothing until that instance exists.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {
	static ParticleManager particleManager;

	public GameObject[] hitParticle;

	public static GameObject SpawnParticle(GameObject particle, Transform anchor){
		return SpawnParticle(particle, anchor, Vector3.zero);
	}
	/// <summary>
	/// The object is parented to the anchor and its local position and rotation are reset to zero,
	/// so Translate applies the offset in the anchor's local space.
	/// </summary>
	public static GameObject SpawnParticle(GameObject particle, Transform anchor, Vector3 offset){
		GameObject go = (GameObject)GameObject.Instantiate(particle, anchor.position, Quaternion.identity);
		go.transform.parent = anchor;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.Translate(offset);
		return go;
	}
	public static GameObject SpawnParticle(GameObject particle, Vector3 pos){
		GameObject go = (GameObject)GameObject.Instantiate(particle, pos, Quaternion.identity);
		go.transform.position = pos;
		return go;
	}

	public static void SpawnHitParticle(Vector3 pos){
		if(particleManager == null)
			return;
		SpawnParticle(particleManager.hitParticle[Random.Range(0, particleManager.hitParticle.Length)], pos);
	}

	protected void Awake(){
		particleManager = this;
	}
	protected void OnDestroy(){
		if(particleManager == this){
			particleManager = null;
		}
	}
}
