/*
 * Plays a fixed list of authored waves through a per-frame state machine: wait, spawn each group
 * of the current wave with its own delay, wait for every enemy to die, then move to the next wave
 * or to END after the last one. Once in END with no enemies left and the game not yet ended,
 * CheckWin updates player data when present and reports the win once. Groups with no spawn area
 * use defaultSpawnArea.
 */
using UnityEngine;
using static GlobalConst;

public class WaveController:BaseWaveController
{
	//spawn
	[System.Serializable]
	public class WaveGroup
	{
		public float waitNext;
		public SpawnArea spawnArea;
		public GameObject[] mobPrefabs;
	}
	[System.Serializable]
	public class Wave
	{
		public WaveGroup[] waveGroup;
	}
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
	/// <summary>
	/// The authored waves, played in array order, indexed by currWave.
	/// </summary>
	public Wave[] waves;
	public SpawnArea defaultSpawnArea;
	DelegateVoid checkWinDelegate;

	//vars
	int currWaveGroup=-1;
	int currWave;
	float currIntervalTime=5.0f;
	STATE waveState;
	protected float currDisptime=5.0f;

	public override int GetWaveNumC() {
		return currWave;
	}
	
	public override bool GetAllDoneC() {
		if(waveState== WaveController.STATE.END && EnemyController.GetEnemyNum()<=0)
			return true;
		else
			return false;
	}

	//protected function
	public void StartSpawn()
	{
		// A zero interval starts the first wave on the next Update.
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
			// Shows whole minutes, then seconds padded to two digits. For example, 62.8 s becomes
			// "1:02".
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
		// Player data is updated before the win is reported.
		if(PlayerMetaData.playerMetaData!=null)
			PlayerMetaData.playerMetaData.UpdateFirebase();
		//Check its good, win
		GameController.OnWin();
		//destroy myself
		checkWinDelegate=null;
	}

	//functions
	protected void StopSpawn()
	{
		currIntervalTime=timeBetweenWaves;
		waveState=STATE.READY;
	}
	
	//update functions
	protected void UpdateWaveWait()
	{
		currIntervalTime-=Time.deltaTime;
		if(currIntervalTime>0.0f)
		{
			return;
		}
		waveState=STATE.WAVESPAWN;
		currIntervalTime=0.0f;
		// The bounds check keeps an empty or exhausted list from indexing past waves.
		if(currWave>=0 && waves.Length>currWave)
		{
			currDisptime=0.0f;
			foreach(WaveGroup wg in waves[currWave].waveGroup)
			{
				currDisptime+=wg.waitNext;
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
		//else, time to do more
		
		//check current wave
		if(waves.Length <= currWave+1)
		{
			//done
			waveState=STATE.END;
		}
		else
		{
			currWave++;
			currWaveGroup=-1;
			currIntervalTime=timeBetweenWaves;
			currDisptime=timeBetweenWaves;
			waveState=STATE.WAVEWAIT;
		}
	}
	
	protected void UpdateSpawn()
	{
		currIntervalTime-=Time.deltaTime;
		currIntervalTime=Mathf.Max(0.0f,currIntervalTime);
		if(currIntervalTime>0.0f)
		{
			return;
		}
		// An empty waves array jumps straight to END.
		if(waves.Length<=currWave)
		{
			waveState=STATE.END;
			return;
		}
		currWaveGroup++;
		if(waves[currWave].waveGroup.Length<=currWaveGroup)
		{
			//done
			waveState=STATE.WAITDIE;
			return;
		}
		WaveGroup wg=waves[currWave].waveGroup[currWaveGroup];
		if(wg==null)
		{
			return;
		}
		// The last group sets no delay, so the next frame switches to WAITDIE.
		if(waves[currWave].waveGroup.Length>currWaveGroup+1)
		{
			currIntervalTime=wg.waitNext;
		}
		SpawnArea spArea=wg.spawnArea;
		if(spArea==null)
		{
			spArea=defaultSpawnArea;
		}
		
		foreach(GameObject go in wg.mobPrefabs)
		{
			// Empty prefab slots in a group are skipped.
			if(go)
			{
				GameObject obj =(GameObject)Instantiate(go,spArea.GetRandomPoint(),spArea.transform.rotation);
				obj.GetComponent<EnemyController>().SetWaypoint(spArea.nextWp);
			}
		}
	}
}
