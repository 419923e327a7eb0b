/// <summary>
/// The kinds of grid enemy a WaveSpawn can spawn; each value is an index into
/// WaveManager.enemyPrefab.
/// </summary>
public enum EnemyType {
	Normal = 0,
	Boss = 1
}
