/*
 * Only logs a message when pressed while the game is paused.
 */
using UnityEngine;

public class OptionButton : Button
{
	public override void Pressed(Vector2 touchPos)
	{
		if(Time.timeScale == 0.0f)
		{
			Debug.Log("Go to Option Scene");
		}
	}
}
