/*
 * Language button that switches to its language when pressed, and is highlighted and
 * non-interactive while that language is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeButton : MonoBehaviour
{
	public Image buttonImage;

	public string language = "en";
	public Color normalColor = Color.white;
	public Color changeColor = Color.yellow;
	
	Button button;

	void OnEnable()
	{
		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction += ButtonUpdate;
		}
	}

	void OnDisable()
	{
		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction -= ButtonUpdate;
		}
	}

	void Start()
	{
		button = GetComponent<Button>();
		ButtonUpdate();
	}
	
	public void ButtonUpdate()
	{
		if (buttonImage != null)
		{
			// Exact comparison with the selected entry's code, whereas ChangeLocalize matches by
			// containment, so language must equal an entry's languageCode for the highlight to
			// appear.
			if (Localization.Instance.GetSelectLanguage() == language)
			{
				buttonImage.color = changeColor;

				if (button != null)
				{
					button.interactable = false;
				}
			}
			else
			{
				buttonImage.color = normalColor;

				if (button != null)
				{
					button.interactable = true;
				}
            }
		}
	}
	
	public void ChangeLocalize()
	{
		Localization.Instance.SetLanguage(language);
	}
}
