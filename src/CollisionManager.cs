/*
 * Each frame, drops destroyed enemy colliders, then tests every enemy against the player and each
 * enemy against every other.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionManager : MonoBehaviour {
	public MyPlayer player;
	public CollisionDetector crystalCollider;
	public List<CollisionDetector> enemyCollider;
	
	protected void Update() {
		// Enemies destroyed since the last frame leave the list.
		enemyCollider.RemoveAll(c => !c);
		for (int i = 0 ; i < enemyCollider.Count; ++i) {
			enemyCollider[i].CheckCollision(player.collision);
			// Starting j at i + 1 tests each pair once and never an enemy against itself; three
			// enemies give the pairs (0,1), (0,2) and (1,2).
			for (int j = i + 1 ; j < enemyCollider.Count; ++j) {
				enemyCollider[i].CheckCollision(enemyCollider[j]);
			}
        }
	}
}
