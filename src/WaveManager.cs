/*
 * Runs the waves in order. It waits prepareDuration seconds and begins the current Wave. Once that
 * wave has ended and SystemLogic reports no enemies left, it moves to the next wave. After the
 * last wave it loads the DemoCut scene. With no waves configured it instead waits for the enemies
 * to clear and loads BossDie.
 */
using UnityEngine;

public class WaveManager : MonoBehaviour {
    public MyPlayer player;
	public Transform crystal;
	public GameObject[] enemyPrefab;
	public GridField grid;
	public SystemLogic systemLogic;
    public Wave[] enemyWave;
    public Vector2[] spawnPosition;

    public float prepareDuration;

    private float prepareTimer;
    private int currentWave;
    private bool waveClear;


    protected void Start() {
        prepareTimer = 0.0f;
        currentWave = 0;
        waveClear = true;
    }

    protected void Update() {        
        if (enemyWave == null || (enemyWave.Length == 0 && currentWave == 0)) {            
            if (systemLogic.EnemyClear()) {
                Application.LoadLevel("BossDie");
                waveClear = true;
            }
        } else if (waveClear && !enemyWave[currentWave].OnWave()) {
            prepareTimer += Time.deltaTime;
            if (prepareTimer >= prepareDuration) {
				enemyWave[currentWave].BeginWave(ref player, ref crystal, ref enemyPrefab, ref grid, ref systemLogic, ref spawnPosition);
                waveClear = false;
            }
        } else if (enemyWave[currentWave].WaveEnd() && systemLogic.EnemyClear()) {
            if (currentWave < enemyWave.Length - 1) {
                currentWave += 1;
                // Resetting the timer gives each later wave its own full preparation time.
                prepareTimer = 0.0f;
            } else {
                Application.LoadLevel("DemoCut");
            }
            waveClear = true;
        }
    }
}
