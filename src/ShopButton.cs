/*
 * Only logs on press. Hide and Show zero or restore the collider size recorded at Start and leave
 * visibility unchanged.
 */
using UnityEngine;

public class ShopButton : Button
{
	private Vector2 colliderSize;


	void Start()
	{
		colliderSize = thisObj.mColliderSize;
	}
	
	public override void Pressed(Vector2 touchPos)
	{
		Debug.Log("Go to Shop Scene...");
	}

	public override void Hide()
	{
		thisObj.mColliderSize = Vector2.zero;
		ResetArea( true );
	}

	public override void Show()
	{
		thisObj.mColliderSize = colliderSize;
		ResetArea( false );
	}
}
