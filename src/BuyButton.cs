/*
 * Logs on release and can be hidden or shown. Hide zeroes the collider size, hides the quad and
 * empties the touch area. Show restores the size captured in Start.
 */
using UnityEngine;

public class BuyButton : Button
{
    Vector2 colliderSize;
	// Use this for initialization
	void Start () 
    {
        colliderSize = thisObj.mColliderSize;
	}
	
    public override void Released()
    {
        Debug.Log("Buy~~~");
    }

    public override void Hide()
    {
        thisObj.mColliderSize = Vector2.zero;
        thisObj.Visible = false;
        ResetArea(true);
    }

    public override void Show()
    {
        thisObj.mColliderSize = colliderSize;
        thisObj.Visible = true;
        ResetArea(false);
    }
}
