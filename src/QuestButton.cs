/*
 * Opens or closes a quest panel on release. The pressed flag decides whether the scene buttons
 * hide and the quest controls show, or the reverse.
 */
using UnityEngine;

public class QuestButton : Button 
{
	public LoadSceneButton[] sceneButton;
	public GUIQuadObj[] questBackground;
	public Button[] questUI;
	
	private bool pressed;



	void Start()
	{
		pressed = false;
	}

	public override void Released()
	{
		for (int i = 0; i < questBackground.Length; i++)
		{
			// Each background is flipped on its own, so one that starts out of step with pressed
			// stays out of step.
			questBackground[i].Visible = !questBackground[i].Visible;
		}

		pressed = !pressed;

		if(pressed)
		{
			for (int i = 0; i < sceneButton.Length; i++)
			{
				sceneButton[i].Hide();
			}
			for (int i = 0; i < questUI.Length; i++)
			{
				questUI[i].Show();
			}
		}
		else
		{
			for (int i = 0; i < sceneButton.Length; i++)
			{
				sceneButton[i].Show();
			}
			for (int i = 0; i < questUI.Length; i++)
			{
				questUI[i].Hide();
			}
		}
	}

	public bool IsPressed()
	{
		return pressed;
	}

}
