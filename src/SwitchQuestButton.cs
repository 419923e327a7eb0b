/*
 * Steps the quest level by deltaLv on release while the panel is open; for example, deltaLv -1
 * moves acceptButton from 3 to 2, within its clamp. Hide and Show toggle visibility and the
 * collider captured at Start.
 */
using UnityEngine;

public class SwitchQuestButton : Button
{
	public SelectLevelButton acceptButton;
	public int deltaLv;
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
			acceptButton.SetLevel(acceptButton.lv + deltaLv);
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
