/*
 * Works as one of a group of mutually exclusive tabs. Releasing it shows its background quads and
 * UI buttons and calls Unpress on each tab in otherTab, which hides theirs. Start applies the
 * initial state from active. Hide and Show affect only this tab's own quad and collider.
 */
using UnityEngine;

public class TabButton : Button
{
	public bool active;
	public bool hidden;

	public GUIQuadObj[] tabBackground;
	public Button[] tabUI;
	public TabButton[] otherTab;
		
	private Vector2 colliderSize;


	void Start()
	{
		colliderSize = thisObj.mColliderSize;

		if(active)
		{
			for (int i = 0; i < tabBackground.Length; i++)
			{
				tabBackground[i].Visible = true;
			}
			for (int i = 0; i < tabUI.Length; i++)
			{
				tabUI[i].Show();
			}
		}
		else
		{
			for (int i = 0; i < tabBackground.Length; i++)
			{
				tabBackground[i].Visible = false;
			}
			for (int i = 0; i < tabUI.Length; i++)
			{
				tabUI[i].Hide();
			}
		}
	}

	public override void Released()
	{
		for (int i = 0; i < tabBackground.Length; i++)
		{
			tabBackground[i].Visible = true;
		}
		for (int i = 0; i < tabUI.Length; i++)
		{
			tabUI[i].Show();
		}
		// If otherTab contained this tab, its own content would be hidden again right after being
		// shown.
		for (int i = 0; i < otherTab.Length; i++)
		{
			otherTab[i].Unpress();
		}
	}

	public void Unpress()
	{
		for (int i = 0; i < tabBackground.Length; i++)
		{
			tabBackground[i].Visible = false;
		}
		for (int i = 0; i < tabUI.Length; i++)
		{
			tabUI[i].Hide();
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
