/*
 * Draws a floating health bar for one LivingObjectController. Update runs a delegate chain of
 * UpdateLifebar, then UpdateDisp. The bar is refilled only when HP or max HP changed, and it stays
 * visible for dispTime seconds after each change unless alwaysShow is set. The bar destroys itself
 * once its target reports it is not alive.
 */
using UnityEngine;
using static GlobalConst;

public class LifebarController:MonoBehaviour {

	public LivingObjectController targetLoc;
	public float dispTime=3.0f;
	public UISprite hpBar;
	public GameObject dispGO;
	public bool alwaysShow;
	public bool follow=true;
	//vars
	private float maxHp;
	private float currHp;
	private float currFrac=1.0f;
	private bool hasChange;
	private float dispTimer;
	bool die;
	
	DelegateVoid updateDelegate;
	
	public void SetTargetLOC(LivingObjectController loc)
	{
		targetLoc=loc;
		UIFollowTarget follower=GetComponent<UIFollowTarget>();
		// Anchors to a child named HPPos when one exists, and to the target's root otherwise.
		Transform target=loc.transform.FindChild("HPPos");
		if(target==null)	
		{
			target=loc.transform;
		}
		follower.target=target;
	}

	// Use this for initialization
	void Start () {
		if(hpBar==null)
		{
			hpBar=GetComponent<UISprite>();
			if(hpBar==null)
			{
				hpBar=GetComponentInChildren<UISprite>();
			}
		}
		UIFollowTarget follower=GetComponent<UIFollowTarget>();
		// Handles bars placed directly in a scene with targetLoc set in the inspector rather than
		// through GenerateLifeBar.
		if(follower!=null&&follower.target==null)
		{
			SetTargetLOC(targetLoc);
		}
		// Both cached values start at 0, so this first call registers a change for any target with
		// HP and shows the bar.
		UpdateLifebar();
		//set update delegate
		updateDelegate=new DelegateVoid(UpdateLifebar);
		//add disp routine
		updateDelegate+=new DelegateVoid(UpdateDisp);
	}
	
	// Update is called once per frame
	void Update () {
		if(targetLoc==null)
		{
			return;
		}
		if(!targetLoc.IsAlive())
		{
			KillMe();
			return;
		}
		if(updateDelegate!=null)
		{
			updateDelegate();
		}
		if(follow)
		{
			// Copies the target's position each frame, on top of whatever UIFollowTarget does.
			transform.position=targetLoc.transform.position;
		}
	}
	
	protected void UpdateLifebar()
	{
		if(targetLoc==null)
		{
			return;
		}
		//check change
		hasChange=false;
		if(targetLoc.GetMaxHp()!=maxHp)
		{
			hasChange=true;
			maxHp=targetLoc.GetMaxHp();
		}
		if(targetLoc.GetCurrentHp()!=currHp)
		{
			hasChange=true;
			currHp=targetLoc.GetCurrentHp();
		}
		// A zero max HP gives an empty fraction instead of a division by zero.
		if(maxHp==0.0f)
		{
			currFrac=0.0f;
		}
		else
		{
			currFrac=currHp/maxHp;
		}
		if(!hasChange)
		{
			return;
		}
		//fill HP
		hpBar.fillAmount=currFrac;
		// Every change restarts the visibility timer.
		dispTimer=dispTime;
		dispGO.SetActive(true);
	}

	// disp timer
	protected void UpdateDisp()
	{
		if(alwaysShow)
		{
			if(!dispGO.activeInHierarchy)
			{
				dispGO.SetActive(true);
			}
			return;
		}
		// Once the timer has run out, the display stays hidden until the next change.
		if(dispTimer<=0.0f)
		{
			return;
		}
		dispTimer-=Time.deltaTime;
		if(dispTimer<=0.0f)
		{
			//disable disp
			dispGO.SetActive(false);
		}
	}
	
	protected void KillMe()
	{
		// Ensures the destroy runs once even if Update sees a dead target again.
		if(die){ return;}
		Debug.Log("Kill lifebar "+targetLoc.IsAlive());
		die=true;
		transform.parent=null;
		Destroy(gameObject);
	}
}
