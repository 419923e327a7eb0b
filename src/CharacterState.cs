/// <summary>
/// The states AnimationManager moves the grid player and enemies through.
/// </summary>
public enum CharacterState {
	Idle,
	Run,
	Attack,
	Hit,
	Dash,
	Die
}
