using System.Text.RegularExpressions;
using I2.Loc;

/// <summary>
/// Puts the characters' names into a translated text: each "{Name}" whose term
/// "CharacterName/Name" has a translation is replaced by it; other braces stay as they are.
/// </summary>
public class LocalizationCharacterName {
	public static string UpdateCharacterName(string text) {
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		return Regex.Replace(text, "{([^{}]+)}", match => {
			string name = LocalizationManager.GetTermTranslation("CharacterName/" + match.Groups[1].Value);
			return string.IsNullOrEmpty(name) ? match.Value : name;
		});
	}
}
