using UnityEngine;

public class WaveSpawn : MonoBehaviour {
	public int[] positionNode;
	public EnemyType[] spawnType;
	
	public GameObject spawnParticle;
	
	/// <summary>
	/// positionNode and spawnType are read at the same index. Each positionNode entry indexes
	/// spawnPosition, and each EnemyType value indexes enemyPrefab.
	/// </summary>
	public void Spawn(ref MyPlayer player, ref Transform crystal, ref GameObject[] enemyPrefab, ref GridField grid, ref SystemLogic systemLogic, ref Vector2[] spawnPosition) {
		for (int i = 0 ; i < positionNode.Length ; ++i) {
            GameObject enemy = Instantiate(enemyPrefab[(int)spawnType[i]], grid.GetPosition(spawnPosition[positionNode[i]]), transform.rotation) as GameObject;
			if (spawnParticle != null) {
				Instantiate(spawnParticle, grid.GetPosition(spawnPosition[positionNode[i]]), transform.rotation);
			}
			// Each enemy is registered so that SystemLogic.EnemyClear can track it, and handed the
			// scene's player, crystal and field, which a prefab cannot hold.
			systemLogic.enemyList.Add(enemy.GetComponent<Enemy>());
			EnemyMovement movement = enemy.GetComponent<Enemy>().movement;
			movement.player = player; movement.crystal = crystal; movement.gridField = grid;
			CollisionManager manager = FindObjectOfType<CollisionManager>();
			if (manager) { manager.enemyCollider.Add(enemy.GetComponent<Enemy>().collision); }
		}
	}
}
