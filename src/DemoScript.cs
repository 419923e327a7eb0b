using UnityEngine;

/// <summary>
/// Marks a demo build: while one is in the scene, the demo level progression is used and the
/// Google services stay off.
/// </summary>
public class DemoScript : MonoBehaviour
{
	public static DemoScript instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
