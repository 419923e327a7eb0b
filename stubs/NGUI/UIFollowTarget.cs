// Stand-in for NGUI's UIFollowTarget: keeps a UI element over a 3D object. With no cameras to
// project through, the element takes the target's world position each frame.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	void Start() { Follow(); }
	void Update() { Follow(); }

	void Follow()
	{
		if (target != null) transform.position = target.position;
	}
}
