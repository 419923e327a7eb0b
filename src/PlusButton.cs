/*
 * Only logs on release. Hide and Show toggle both visibility and the collider, restoring the size
 * captured at Start.
 */
using UnityEngine;

public class PlusButton : Button
{
	private Vector2 colliderSize;


	void Start()
	{
		colliderSize = thisObj.mColliderSize;
	}

	public override void Released()
	{
		Debug.Log("Plus+++");
	}

	public override void Hide()
	{
		thisObj.mColliderSize = Vector2.zero;
		thisObj.Visible = false;
		ResetArea( true );
	}

	public override void Show()
	{
		thisObj.mColliderSize = colliderSize;
		thisObj.Visible = true;
		ResetArea( false );
	}
}
