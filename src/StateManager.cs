using UnityEngine;

/// <summary>
/// Follows the player's dash for LOAnimationController: collider is on only while the player
/// dashes, so a stand the player dashes into does not keep its build menu open.
/// </summary>
public class StateManager : MonoBehaviour {
	public Collider collider;

	public void Dash(bool dashing) {
		if (collider != null) {
			collider.enabled = dashing;
		}
	}
}
