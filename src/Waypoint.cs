/*
 * Marks a path node. GetNextWP hands out its successors in round-robin order, and the node hides
 * its own mesh when play starts.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour{
	
	public Waypoint[] nextWaypoint;
	int wpCount;
	
	public Waypoint GetNextWP()
	{
		if(nextWaypoint==null || nextWaypoint.Length==0)
			return null;
		if(wpCount>=nextWaypoint.Length)
		{
			wpCount=0;
		}
		return nextWaypoint[wpCount++];
	}

	protected void Start()
	{
		MeshRenderer mr=GetComponent<MeshRenderer>();
		if(mr!=null)
		{
			mr.enabled=false;
		}
	}
}
