/*
 * Groups the player's health, mana, animation, collision and movement components, and exposes the
 * most recently awakened player through the static field, which is cleared on destroy.
 */
using UnityEngine;

public class MyPlayer : MonoBehaviour {	
	public static MyPlayer player;
	
	public LimitedRegenHealth hp;
	public RegenMana mp;
	public AnimationManager animate;
	public CollisionDetector collision;
	public MovementController movement;


	protected void Awake() {
		player = this;
	}
	
	protected void OnDestroy() {
		player = null;
	}
	
	public bool IsDeath() {
		// The player counts as dead only if health is zero and animate.Death() also returns true.
		if (hp.GetCurrentHealth() <= 0.0f && animate.Death()) {
			return true;
		}
		return false;
	}
	
	public void Revive() {
		hp.Initialize();
		mp.Initialize();
		animate.Revive();
	}
}
