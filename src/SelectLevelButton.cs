/*
 * Starts the chosen quest level on release while the quest panel is open, loading the scene named
 * levelName followed by lv. Hide and Show toggle visibility and the collider captured at Start.
 */
using UnityEngine;

public class SelectLevelButton : Button
{
	public string levelName;
	public int lv;
	public int maxLv;
	public int minLv;
	public GUIQuadObj loadingScreen;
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
			if(loadingScreen)
			{
				loadingScreen.Visible = true;
			}
			Application.LoadLevel(levelName + lv);
		}
	}

	public void SetLevel(int newLv)
	{
		lv = newLv;
		// With minLv 1 and maxLv 5, SetLevel(7) stores 5 and SetLevel(0) stores 1.
		if(lv > maxLv)
		{
			lv = maxLv;
		}
		else if(lv < minLv)
		{
			lv = minLv;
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
