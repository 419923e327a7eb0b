/*
 * Closes the quest panel by replaying questButton's release toggle, but only while it is open, so
 * it never reopens the panel. Hide and Show toggle visibility and restore the collider size from
 * Start.
 */
using UnityEngine;

public class QuestCloseButton : Button
{
	public QuestButton questButton;
		
	private Vector2 colliderSize;

	void Start()
	{
		colliderSize = thisObj.mColliderSize;
	}

	public override void Released()
	{
		if(questButton.IsPressed())
		{
			questButton.Released();
		}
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
