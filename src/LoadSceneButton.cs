/*
 * Loads levelName on release, showing an optional loading screen first. Hide and Show zero or
 * restore the collider size recorded at Start, and leave the quad visible.
 */
using UnityEngine;

public class LoadSceneButton : Button
{
	public string levelName;
	public GUIQuadObj loadingScreen;
	public bool inPause;
		
	private Vector2 colliderSize;

	void Start()
	{
		colliderSize = thisObj.mColliderSize;
	}

	public override void Released()
	{
		// A pause-menu instance acts only while the game is paused. Resetting timeScale keeps the
		// next level from starting frozen.
		if(!inPause || Time.timeScale == 0.0f)
		{
			Time.timeScale = 1.0f;
			if(loadingScreen)
			{
				loadingScreen.Visible = true;				
			}
			Application.LoadLevel(levelName);
		}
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
