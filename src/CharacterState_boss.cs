/// <summary>
/// The states AnimationManager_boss moves the boss through; the boss has no dash.
/// </summary>
public enum CharacterState_boss {
	Idle,
	Run,
	Attack,
	Hit,
	Die
}
