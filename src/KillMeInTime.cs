using UnityEngine;

public class KillMeInTime:MonoBehaviour{
	//it will detach from parent

	public float killInTime=1.0f;

	// Use this for initialization
	void Start () {

	}

	void Update () {
		//do wait
		if(killInTime>=0.0f)
		{
			killInTime-=Time.deltaTime;
			if(killInTime<=0.0f)
			{
				// Detaches from the parent first, so the object leaves the hierarchy even though
				// Destroy only takes effect at the end of the frame. A negative killInTime never
				// destroys it.
				transform.parent=null;
				Destroy(gameObject);
			}
		}
	}
}
