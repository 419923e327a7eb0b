/*
 * Loads fonts from Resources on first access and keeps them in static fields shared by all
 * callers; a failed load stays null and is tried again on the next access. JapaneseFont loads the
 * same resource as ChineseFont.
 */
using UnityEngine;

public class MyCustomTranslationFont : MonoBehaviour
{
	private static UIFont englishFont;
	private static Font chineseFont;
	private static Font japaneseFont;

	public static UIFont EnglishFont
	{
		get
		{
			if (englishFont != null)
			{
				return englishFont;
			}

			englishFont = Resources.Load<UIFont>("Arimo21");

			return englishFont;
		}
	}

	public static Font ChineseFont
	{
		get
		{
			if (chineseFont != null)
			{
				return chineseFont;
			}

			chineseFont = Resources.Load("AauxPro-Black") as Font;

			return chineseFont;
		}
	}

	public static Font JapaneseFont
	{
		get
		{
			if (japaneseFont != null)
			{
				return japaneseFont;
			}

			japaneseFont = Resources.Load("AauxPro-Black") as Font;

			return japaneseFont;
		}
	}
}
