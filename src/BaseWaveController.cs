/*
 * Exposes whichever wave controller woke most recently through static accessors. Subclasses
 * override the C-suffixed methods, and with no controller present the game reports all done at
 * wave zero.
 */
using UnityEngine;

public class BaseWaveController:MonoBehaviour{
	public static BaseWaveController bwc;

	public static bool GetAllDone()
	{
		if(bwc!=null)
		{
			return bwc.GetAllDoneC();
		}
		return true;
	}
	
	public static int GetWaveNum()
	{
		if(bwc!=null)
		{
			return bwc.GetWaveNumC();
		}
		return 0;
	}
	
	public virtual int GetWaveNumC()
	{
		return 0;
	}
	public virtual bool GetAllDoneC()
	{
		return true;
	}
	
	private void OnDestroy()
	{
		if(bwc==this)
		{
			bwc=null;
		}
	}
	
	private void Awake()
	{
		bwc=this;
	}
}
