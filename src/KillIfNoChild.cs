/*
 * Detaches and destroys this object once it has a parent but no children left.
 */
using UnityEngine;

public class KillIfNoChild : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
		if( gameObject.transform.childCount == 0 && transform.parent != null)
		{
			transform.parent = null;
			Destroy( gameObject );
		}
	}
}
