using UnityEngine;
using System.Collections.Generic;

public class CollisionManager : MonoBehaviour {
	public MyPlayer player;
	public CollisionDetector crystalCollider;
	public List<CollisionDetector> enemyCollider;
	
	private Weapon weapon;
	
	protected void Start() {
		weapon = player.animate.weapon;
	}
	
	protected void Update() {
		// Enemies destroyed since the last frame leave the list.
		enemyCollider.RemoveAll(c => !c);
		for (int i = 0 ; i < enemyCollider.Count; ++i) {
			enemyCollider[i].CheckCollision(player.collision);
			if (player.animate.OnAttack()) {
				// The enemy collider is turned on only for the bounds test and turned off again
				// afterwards.
				enemyCollider[i].GetComponent<Collider>().enabled = true;
				if (weapon.GetComponent<Collider>().bounds.Intersects(enemyCollider[i].GetComponent<Collider>().bounds)) {
					Debug.Log("Hit");
				}
				enemyCollider[i].GetComponent<Collider>().enabled = false;
			}
			// Each pair of enemies is checked once, by starting at j = i + 1.
			for (int j = i + 1 ; j < enemyCollider.Count; ++j) {
				enemyCollider[i].CheckCollision(enemyCollider[j]);
			}
        }
	}
}
