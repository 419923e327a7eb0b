/*
 * Picks a spawn position around this object: a random point within half the collider's radius, or
 * within half of 0.1 when no collider is set, lifted one unit on Y.
 */
using UnityEngine;

public class SpawnArea:MonoBehaviour
{
	public CapsuleCollider area;

	//next way
	public Waypoint nextWp;

	float radius=0.1f;

	public Vector3 GetRandomPoint()
	{
		Vector2 pos;
		if(area==null)//use spawner default
		{
			pos=Random.insideUnitCircle*radius/2.0f;
		}
		else
		{
			pos=Random.insideUnitCircle*area.radius/2.0f;
		}
		return new Vector3(pos.x,1.0f,pos.y)+transform.position;
	}
}
