/*
 * CheckDead activates every OnStuff object when Special is set, otherwise asks the wave controller
 * to check for a win.
 */
using UnityEngine;

public class BossDie : MonoBehaviour {
	
	public WaveController waveController;
	public GameObject[] OnStuff;
	public GameObject[] OffStuff;
	public bool Special;
	void Start () {
	}
	
	void Update () {
	}
	
	public void CheckDead(){
		if(Special){
			foreach(GameObject go in OnStuff) {
				go.SetActive(true);
			}
		} else {
			waveController.CheckWin();
		}
	}
}
