/*
 * Keeps the camera at a fixed offset from a target each frame: distance back along world −Z and
 * height up, looking at a point lookHeight above the target. The target's y is scaled by offsetY
 * first.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
    public static GameCamera gameCamera;

    public Transform target;

    public float distance;
    public float height;
    public float lookHeight;

    public float offsetY;

	public float high;
	private float low;
	
	private Vector3 targetPos;
	
	public static void SetColorEffectBlend(float val) {
		if(gameCamera == null)
			return;
	}
    
    public static void SetMotionBlurHigh() {        
		if(gameCamera == null)
			return;
	}
	
	public static void SetMotionBlurLow() {        
		if(gameCamera == null)
			return;
	}
    
    protected void OnDestroy() {
        gameCamera = null;
    }

	// Use this for initialization
	protected void Start () {
        // Example: target at (2, 1, 5) with offsetY 0, distance 10 and height 6 puts the camera at
        // (2, 6, −5).
        targetPos = new Vector3(target.position.x, target.position.y * offsetY, target.position.z);

        transform.position = targetPos - Vector3.forward * distance + Vector3.up * height;
        transform.LookAt(targetPos + Vector3.up * lookHeight);

        gameCamera = this;
    }
	
	// Update is called once per frame
	protected void Update () {
        targetPos = new Vector3(target.position.x, target.position.y * offsetY, target.position.z);

        transform.position = targetPos - Vector3.forward * distance + Vector3.up * height;
        transform.LookAt(targetPos + Vector3.up * lookHeight);
	}
}
