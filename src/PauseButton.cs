/*
 * Toggles pause. A press sets timeScale to zero, swaps to pressedUV and shows pauseButtonList; a
 * second press reverses all three. Start forces timeScale back to one.
 */
using UnityEngine;

public class PauseButton : Button 
{
	public Vector2 pressedUV;
	public Button[] pauseButtonList;

	private Vector2 dftUV;


	
	void Start ()
	{		
		dftUV = thisObj.UV;
		Time.timeScale = 1.0f;
	}

	public override void Pressed(Vector2 touchPos)
	{
		if(Time.timeScale == 0.0f)
		{
			thisObj.UV = dftUV;
			Time.timeScale = 1.0f;
			for (int i = 0; i < pauseButtonList.Length; i++)
			{
				pauseButtonList[i].SetVisible( false );
			}
		}
		else
		{
			thisObj.UV = pressedUV;
			Time.timeScale = 0.0f;
			for (int i = 0; i < pauseButtonList.Length; i++)
			{
				pauseButtonList[i].SetVisible( true );
			}
		}
	}
}
