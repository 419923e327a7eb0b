/// <summary>
/// The I2 term group MyCustomObjectToI2 puts before its term ("Skill/term"); Nothing leaves the
/// term as it is.
/// </summary>
public enum TranslateGroup {
	Nothing,
	Skill
}
