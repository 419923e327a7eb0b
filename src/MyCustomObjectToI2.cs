/*
 * Localizes whichever supported UI component sits on this object: a UILabel gets translated text
 * and a language font, a UITexture or Image gets an asset loaded from Resources named by the
 * translation, and a UIButton gets sprite names for its states. Awake builds the term, then
 * FindObject picks the component, applies it once and subscribes the matching handler to
 * LocalizationManager.OnLocalizeEvent so it reruns on each language change. Loaded assets are
 * cached per language, and OnDestroy unsubscribes every handler.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MyCustomObjectToI2 : MonoBehaviour
{
	[SerializeField]
	private TranslateGroup translateGroup;

	[SerializeField]
	private string term;

	[SerializeField]
	private string term2;

	/// <summary>
	/// Empty until FindObject runs; it then names the chosen component, and the handlers compare
	/// against it before acting.
	/// </summary>
	private string type = string.Empty;

	private MonoBehaviour obj;

	/// <summary>
	/// Maps a language code to the texture or sprite already loaded for it, created on first use.
	/// </summary>
	private Dictionary<string, Object> dict;

	private void Awake()
	{
		// With group Menu and term Play, the term becomes Menu/Play.
		if (translateGroup != TranslateGroup.Nothing)
		{
			term = translateGroup.ToString() + "/" + term;
		}
		FindObject();
	}

	private void FindObject()
	{
		// Checks run in the order UILabel, UITexture, UIButton, Image; only the first one present
		// is used, and if none is found nothing is subscribed.
		if (string.IsNullOrEmpty(type))
		{
			if (GetComponent<UILabel>())
			{
				type = "UILabel";
				obj = GetComponent<UILabel>();

				ChangeString();
				LocalizationManager.OnLocalizeEvent += ChangeString;
			}
			else if (GetComponent<UITexture>())
			{
				type = "UITexture";
				obj = GetComponent<UITexture>();

				ChangeUITextureImage();
				LocalizationManager.OnLocalizeEvent += ChangeUITextureImage;
			}
			else if (GetComponent<UIButton>())
			{
				type = "UIBUtton";
				obj = GetComponent<UIButton>();

				ChangeUIButtonImages();
				LocalizationManager.OnLocalizeEvent += ChangeUIButtonImages;
			}
			else if (GetComponent<Image>())
			{
				type = "Image";
				obj = GetComponent<Image>();

				ChangeImageSprite();
				LocalizationManager.OnLocalizeEvent += ChangeImageSprite;
			}
		}
	}

	private void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so all four are removed without
		// checking the type.
		LocalizationManager.OnLocalizeEvent -= ChangeString;
		LocalizationManager.OnLocalizeEvent -= ChangeUITextureImage;
		LocalizationManager.OnLocalizeEvent -= ChangeUIButtonImages;
		LocalizationManager.OnLocalizeEvent -= ChangeImageSprite;
	}

	private void ChangeString()
	{
		if (!CheckTerm())
		{
			return;
		}

		// If the label is gone, the handler unsubscribes and removes this component so later
		// language changes skip it.
		if (obj == null)
		{
			LocalizationManager.OnLocalizeEvent -= ChangeString;
			Destroy(this);
			return;
		}

		if (string.IsNullOrEmpty(LocalizationManager.GetTermTranslation(term)))
		{
			Debug.LogWarning("Translation either empty or not exist for \"" + term + "\"." + gameObject.name);
			return;
		}

		if (type == "UILabel")
		{
			((UILabel)obj).text = LocalizationCharacterName.UpdateCharacterName(LocalizationManager.GetTermTranslation(term));
			UILabelOnLanguageChange();
		}
	}

	private void ChangeUITextureImage()
	{
		if (!CheckTerm())
		{
			return;
		}

		if (string.IsNullOrEmpty(LocalizationManager.GetTermTranslation(term)))
		{
			Debug.LogWarning("Translation either empty or not exist for \"" + term + "\"." + gameObject.name);
			return;
		}

		if (obj == null)
		{
			LocalizationManager.OnLocalizeEvent -= ChangeUITextureImage;
			Destroy(this);
			return;
		}
		if (type == "UITexture")
		{
			if (dict == null)
			{
				dict = new Dictionary<string, Object>();
			}

			// Failed loads are not cached, so the next language event tries again.
			if (!dict.ContainsKey(LocalizationManager.CurrentLanguage))
			{
				var asset = Resources.Load("Localization/" + LocalizationManager.GetTermTranslation(term)) as Texture2D;
				if (asset)
				{
					dict.Add(LocalizationManager.CurrentLanguage, asset);
					((UITexture)obj).mainTexture = asset;
				}
			}
			else
			{
				((UITexture)obj).mainTexture = ((Texture2D)dict[LocalizationManager.CurrentLanguage]);
			}
		}
	}

	private void ChangeUIButtonImages()
	{
		if (obj == null)
		{
			LocalizationManager.OnLocalizeEvent -= ChangeUIButtonImages;
			Destroy(this);
			return;
		}

		var btn = (UIButton)obj;

		// term2 names the hover and pressed sprites, term the normal and disabled ones; this
		// handler does no term check.
		var hoverSprite = LocalizationManager.GetTermTranslation(term2);
		var normalSprite = LocalizationManager.GetTermTranslation(term);
		btn.hoverSprite = hoverSprite;
		btn.pressedSprite = hoverSprite;
		btn.disabledSprite = normalSprite;
		btn.normalSprite = normalSprite;
	}

	private void ChangeImageSprite()
	{
		if (!CheckTerm())
		{
			return;
		}

		if (string.IsNullOrEmpty(LocalizationManager.GetTermTranslation(term)))
		{
			Debug.LogWarning("Translation either empty or not exist for \"" + term + "\"." + gameObject.name);
			return;
		}

		if (obj == null)
		{
			LocalizationManager.OnLocalizeEvent -= ChangeImageSprite;
			Destroy(this);
			return;
		}

		if (type == "Image")
		{
			if (dict == null)
			{
				dict = new Dictionary<string, Object>();
			}

			if (!dict.ContainsKey(LocalizationManager.CurrentLanguage))
			{
				var asset = Resources.Load<Sprite>("Localization/" + LocalizationManager.GetTermTranslation(term));
				Debug.Log("Localization/" + LocalizationManager.GetTermTranslation(term) + (asset == null));
				if (asset)
				{
					dict.Add(LocalizationManager.CurrentLanguage, asset);
					((Image)obj).sprite = asset;
					((Image)obj).SetNativeSize();
				}
			}
			else
			{
				((Image)obj).sprite = ((Sprite)dict[LocalizationManager.CurrentLanguage]);
				((Image)obj).SetNativeSize();
			}
		}
	}

	/// <summary>
	/// Returns whether a term is available; for a label with no term, the label's current text
	/// becomes the term, e.g. text Start becomes term Start, and is kept for later calls.
	/// </summary>
	private bool CheckTerm()
	{
		if (!string.IsNullOrEmpty(term))
		{
			return true;
		}

		switch (type)
		{
			case "UILabel":
				term = ((UILabel)obj).text;
				return true;
			default:
				return false;
		}
	}

	private void UILabelOnLanguageChange()
	{
		// English uses a bitmap font only if it loaded; zh-CN, zh-TW and ja all use ChineseFont;
		// other languages keep the current font.
		if (LocalizationManager.CurrentLanguage == "English")
		{
			if (MyCustomTranslationFont.EnglishFont)
			{
				((UILabel)obj).bitmapFont = MyCustomTranslationFont.EnglishFont;
			}
		}

		else if (LocalizationManager.CurrentLanguage == "zh-CN")
		{
			((UILabel)obj).trueTypeFont = MyCustomTranslationFont.ChineseFont;
		}

		else if (LocalizationManager.CurrentLanguage == "zh-TW")
		{
			((UILabel)obj).trueTypeFont = MyCustomTranslationFont.ChineseFont;
		}

		else if (LocalizationManager.CurrentLanguage == "ja")//Japanese
		{
			((UILabel)obj).trueTypeFont = MyCustomTranslationFont.ChineseFont;
		}
	}
}
