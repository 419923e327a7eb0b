/*
 * Each frame, unless the player is stunned, Right Control starts a light attack, Right Shift a
 * heavy attack and Right Alt a dash.
 */
using UnityEngine;

public class AttackController : MonoBehaviour {
	public AnimationManager animate;
	
	protected void Update() {
		if (!animate.OnStun()) {
			if (Input.GetKeyDown(KeyCode.RightControl)) {
				animate.Attack(true);
			}else if(Input.GetKeyDown(KeyCode.RightShift)) {
				animate.Attack(false);
			}else if(Input.GetKeyDown(KeyCode.RightAlt)) {
				animate.DoDash();
			}
		}
	}
}
