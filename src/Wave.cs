/*
 * Runs one wave as a timed series of spawns. BeginWave stores the scene references and starts the
 * clock. Each turn waits spawnDelay seconds after the previous spawn, then calls the WaveSpawn at
 * the same index. After the last turn the wave is marked as ended and the component disables
 * itself.
 */
using UnityEngine;

public class Wave : MonoBehaviour {
	public float[] spawnDelay;
	public WaveSpawn[] spawnCounter;
	
	private float waveTimer;
	private bool onWave;
	private int currentTurn;
	private bool waveEnd;
	
	private MyPlayer player;
	private Transform crystal;
	private GameObject[] enemyPrefab;
	private GridField grid;
	private SystemLogic systemLogic;
	private Vector2[] spawnPosition;
	
	protected void Start() {
		waveTimer = 0.0f;
		onWave = false;
		currentTurn = 0;
		waveEnd = false;
	}
	
	protected void Update() {
		if (onWave && !waveEnd) {
			waveTimer += Time.deltaTime;
			
			// spawnDelay and spawnCounter share an index, so spawnCounter needs at least as many
			// entries. Delays [2, 5] spawn at 2 seconds and then at 7 seconds after BeginWave.
			if (waveTimer >= spawnDelay[currentTurn]) {
				spawnCounter[currentTurn].Spawn(ref player, ref crystal, ref enemyPrefab, ref grid, ref systemLogic, ref spawnPosition);
				waveTimer = 0.0f;
				
				// The length of spawnDelay sets the number of turns.
				if (currentTurn < spawnDelay.Length - 1) {
					currentTurn += 1;
				} else {
					waveEnd = true;
					this.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// The ref parameters are only read and stored. waveEnd is left as it is.
	/// </summary>
	public void BeginWave(ref MyPlayer player, ref Transform crystal, ref GameObject[] enemyPrefab, ref GridField grid, ref SystemLogic systemLogic, ref Vector2[] spawnPosition) {
		waveTimer = 0.0f;
		onWave = true;
		currentTurn = 0;
		
		this.player = player;
		this.crystal = crystal;
		this.enemyPrefab = enemyPrefab;
		this.grid = grid;
		this.systemLogic = systemLogic;
		this.spawnPosition = spawnPosition;
	}
	
	public bool OnWave() {
		return onWave;
	}
	
	public bool WaveEnd() {
		return waveEnd;
	}
}
