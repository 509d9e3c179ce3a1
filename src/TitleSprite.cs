/*
 * Sets an Image's sprite for the selected language, refreshing on enable and on every language
 * change while enabled. The selected language's entry wins. Without one, the base language's entry
 * is used. If that is missing too, the sprite is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleSprite : MonoBehaviour {

	public LocalizeImage[] localizeSprite;
	public Image image;


	private void OnEnable()
	{
		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction += LanguageUpdate;
		}

		LanguageUpdate();
	}

	private void OnDisable()
	{
		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction -= LanguageUpdate;
		}
	}

	private void LanguageUpdate()
	{
		if (image == null)
		{
			// Falls back to an Image on the same object when none is assigned.
			image = GetComponent<Image>();
		}

		if (image != null && Localization.Instance != null)
		{
			string languageCode = Localization.Instance.GetSelectLanguage();

			bool isFind = false;

			if (localizeSprite != null)
			{
				for (int i = 0; i < localizeSprite.Length; i++)
				{
					if (localizeSprite[i].languageCode == languageCode)
					{
						// On iPhone an entry's iOS sprite takes precedence when set; other
						// platforms use the shared sprite.
						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							if (localizeSprite[i].spriteIOS != null)
							{
								image.sprite = localizeSprite[i].spriteIOS;
							}
							else
							{
								image.sprite = localizeSprite[i].sprite;
							}
						}
						else
						{
							image.sprite = localizeSprite[i].sprite;
						}

						isFind = true;
						break;
					}
				}

				if (!isFind)
				{
					// The fallback pass repeats the same platform rule for the base language.
					languageCode = Localization.Instance.baseLanguageCode;

					for (int i = 0; i < localizeSprite.Length; i++)
					{
						if (localizeSprite[i].languageCode == languageCode)
						{
							if (Application.platform == RuntimePlatform.IPhonePlayer)
							{
								if (localizeSprite[i].spriteIOS != null)
								{
									image.sprite = localizeSprite[i].spriteIOS;
								}
								else
								{
									image.sprite = localizeSprite[i].sprite;
								}
							}
							else
							{
								image.sprite = localizeSprite[i].sprite;
							}

							break;
						}
					}
				}
			}
		}
	}
}
