/*
 * Runs an endless spawn cycle as a per-frame state machine: wait, spawn the current wave's groups
 * one after another, wait until every enemy is dead, then build a fresh random wave and repeat.
 * GenerateNewWave scales group intervals and group sizes by the wave number and clamps them to
 * limits. Update drives the state handlers, runs the win check while its delegate is set, and
 * pushes a minutes:seconds countdown to the in-game UI. The first wave is read from the serialized
 * currWaveData, so it must be assigned before spawning begins.
 */
using UnityEngine;
using System.Collections;
using static GlobalConst;

public class EndlessWaveController:BaseWaveController {
	[System.Serializable]
	public class WaveGroup
	{
		/// <summary>
		/// Seconds to wait after this group before the next one spawns. These values are also
		/// summed to build the countdown.
		/// </summary>
		public float waitNext;
		public SpawnArea spawnArea;
		public GameObject[] mobPrefabs;
	}
	[System.Serializable]
	public class Wave
	{
		public WaveGroup[] waveGroup;
	}
	/// <summary>
	/// Update has cases only for WAVEWAIT, WAVESPAWN and WAITDIE, so READY and END leave spawning
	/// idle.
	/// </summary>
	enum STATE
	{
		READY = 0,
		WAVEWAIT = 1,
		WAVESPAWN = 2,
		WAITDIE=3,
		END = 4,
	}
	//public vars
	public float timeBetweenWaves=5.0f;
	public SpawnArea[] spawnAreas;
	public GameObject[] mobPool;

	//Endless specific setting
	//set for the waveGroup generator
	public float groupIntervalMin=8.0f;
	public float groupIntervalMax=12.0f;
	public float groupIntervalMinProgression=-0.125f;
	public float groupIntervalMaxProgression=-0.6667f;
	public float groupIntervalMinLimit=3.0f;
	public float groupIntervalMaxLimit=8.0f;
	
	/// <summary>
	/// The per-wave group size is floor(base + progression * wave), capped at the limit. For wave
	/// 5: min is floor(1.5) = 1, and max is floor(4.0) = 4.
	/// </summary>
	public int groupSpawnNumMin=1;
	public int groupSpawnNumMax=3;
	public float groupSpawnNumMinProgression=0.1f;
	public float groupSpawnNumMaxProgression=0.2f;
	public int groupSpawnNumMinLimit=10;
	public int groupSpawnNumMaxLimit=20;
	
	//final boss scene
	public GameObject FinalBoss;
	public bool FinalBossScene = false;
	public Wave currWaveData;
	public Wave nextWaveData;
	//vars
	int currWaveGroup=-1;
	/// <summary>
	/// A single timer shared by UpdateWaveWait (the delay before a wave) and UpdateSpawn (the delay
	/// between groups).
	/// </summary>
	float currIntervalTime=5.0f;
	STATE waveState;
	int currWave;
	/// <summary>
	/// Cleared after a win, so GameController.OnWin fires only once.
	/// </summary>
	DelegateVoid checkWinDelegate;
	/// <summary>
	/// Seconds shown on the next-wave label. Update counts it down to zero.
	/// </summary>
	protected float currDisptime=5.0f;


	public override int GetWaveNumC() {
		return currWave;
	}

	public override bool GetAllDoneC() {
		if(waveState==EndlessWaveController.STATE.END&&EnemyController.GetEnemyNum()<=0)
			return true;
		else
			return false;
	}
	
	//protected function
	public void StartSpawn()
	{
		// A zero interval makes the next Update move straight into WAVESPAWN.
		waveState=STATE.WAVEWAIT;
		currIntervalTime=0.0f;
		currDisptime=0.0f;
	}
	
	public void SetWaveWaitMax(float val)
	{
		timeBetweenWaves=val;
	}
	
	void Start()
	{
		StartSpawn();
		checkWinDelegate=new DelegateVoid(CheckWin);
		if(FinalBossScene==true)
		{
			// The boss is enabled by a coroutine started by name, so the method name must stay
			// BossCheck.
			StartCoroutine("BossCheck");
		}
	}

	void Update()
	{
		switch(waveState)
		{
		case STATE.WAVEWAIT:
			UpdateWaveWait();
			break;
		case STATE.WAVESPAWN:
			UpdateSpawn();
			break;
		case STATE.WAITDIE:
			UpdateWaitDie();
			break;
		}
		if(checkWinDelegate!=null)
		{
			checkWinDelegate();
		}
		if(currDisptime>0.0f)
		{
			currDisptime-=Time.deltaTime;
			currDisptime=Mathf.Max(0.0f,currDisptime);
			// Formats the time as whole minutes, then seconds padded to two digits. For example,
			// 75.4 s becomes "1:15".
			string nextWave = string.Format("{0}:{1:D2}",Mathf.FloorToInt(currDisptime/60.0f).ToString(),Mathf.FloorToInt(currDisptime%60.0f));
			InGameUIController.SetNextWaveString(nextWave);
		}
	}
	
	public void CheckWin()
	{
		if(waveState!=STATE.END)
		{
			return;
		}
		if(EnemyController.GetEnemyNum()>0)
		{
			return;
		}
		//check current status
		if(GameController.GetHasEnded())
		{
			return;
		}
		//Check its good, win
		GameController.OnWin();
		//destroy myself
		checkWinDelegate=null;
	}

	//functions
	protected void StopSpawn()
	{
		// Parks the machine in READY with the full between-wave delay loaded.
		currIntervalTime=timeBetweenWaves;
		waveState=STATE.READY;
	}

	//update functions
	protected void UpdateWaveWait()
	{
		// When the delay expires, the countdown becomes the sum of every group's waitNext in the
		// current wave.
		currIntervalTime-=Time.deltaTime;
		if(currIntervalTime>0.0f)
		{
			return;
		}
		waveState=STATE.WAVESPAWN;
		currIntervalTime=0.0f;
		if(currWave>=0)
		{
			if(currWaveData!=null)
			{
				currDisptime=0.0f;
				foreach(WaveGroup wg in currWaveData.waveGroup)
				{
					currDisptime+=wg.waitNext;
				}
			}
		}
	}
	
	protected void UpdateWaitDie()
	{
		//check if still have enemy
		if(EnemyController.GetEnemyNum()>0)
		{
			return;
		}
		// The counter is bumped before GenerateNewWave, so the new wave is scaled by its own
		// number.
		currWave++;
		currWaveGroup=-1;
		currIntervalTime=timeBetweenWaves;
		currDisptime=timeBetweenWaves;
		waveState=STATE.WAVEWAIT;
		currWaveData=GenerateNewWave();
	}
	
	protected void UpdateSpawn()
	{
		currIntervalTime-=Time.deltaTime;
		currIntervalTime=Mathf.Max(0.0f,currIntervalTime);
		if(currIntervalTime>0.0f)
		{
			return;
		}
		currWaveGroup++;
		// Once every group has spawned, wait for the field to clear.
		if(currWaveData.waveGroup.Length<=currWaveGroup)
		{
			//done
			waveState=STATE.WAITDIE;
			return;
		}
		WaveGroup wg=currWaveData.waveGroup[currWaveGroup];
		// A null group leaves the interval at zero, so the next frame moves on to the following
		// group.
		if(wg==null)
		{
			return;
		}
		// The last group sets no interval. The timer stays at zero and the next frame switches to
		// WAITDIE.
		if(currWaveData.waveGroup.Length>currWaveGroup+1)
		{
			currIntervalTime=wg.waitNext;
		}
		SpawnArea spArea=wg.spawnArea;
		
		foreach(GameObject go in wg.mobPrefabs)
		{
			// Each mob gets a random area from spawnAreas, which must be non-empty.
			spArea=spawnAreas[Random.Range(0,spawnAreas.Length)];
			GameObject obj =(GameObject)Instantiate(go,spArea.GetRandomPoint(),spArea.transform.rotation);
			// Every spawned prefab needs an EnemyController, which is pointed at the chosen area's
			// first waypoint.
			obj.GetComponent<EnemyController>().SetWaypoint(spArea.nextWp);
		}
	}

	protected Wave GenerateNewWave()
	{
		Wave wave=new Wave();
		// A generated wave always has ten groups.
		wave.waveGroup=new WaveGroup[10];
		WaveGroup wg;
		float currIntervalMin=Mathf.Max(Mathf.Ceil(groupIntervalMin+currWave*groupIntervalMinProgression),groupIntervalMinLimit);
		float currIntervalMax=Mathf.Max(Mathf.Ceil(groupIntervalMax+currWave*groupIntervalMaxProgression),groupIntervalMaxLimit);
		int currSpawnMin=Mathf.Min(groupSpawnNumMinLimit,Mathf.FloorToInt(groupSpawnNumMin+groupSpawnNumMinProgression*currWave));
		int currSpawnMax=Mathf.Min(groupSpawnNumMaxLimit,Mathf.FloorToInt(groupSpawnNumMax+groupSpawnNumMaxProgression*currWave));
		for(int i = 0; i<10; i++)
		{
			wg=new WaveGroup();
			// The float overload of Random.Range can return either bound.
			wg.waitNext=Random.Range(currIntervalMin,currIntervalMax);
			// The int overload excludes the upper bound, hence the +1. With 1 and 4 the result is
			// 1..4.
			int arrLength=Random.Range(currSpawnMin,currSpawnMax+1);
			wg.mobPrefabs=new GameObject[arrLength];
			for(int j=0; j<arrLength; j++)
			{
				wg.mobPrefabs[j]=mobPool[Random.Range(0,mobPool.Length)];
			}
			wave.waveGroup[i]=wg;
		}
		return wave;
	}

	/*** Enables the final boss object shortly after the scene starts,
	 	before the minions of the first wave appear
	 ***/
	IEnumerator BossCheck()
	{
		yield return new WaitForSeconds(0.1f);
		FinalBoss.SetActive(true);
	}
}
