/*
 * Keeps one Text showing the localized string for code, refreshing its font and text on each
 * language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour
{
	public Text target;
	public string code;

	bool isLocalize;

	void OnEnable()
	{
		// isLocalize is set only once Localizing has run, so an enable before Start skips the
		// immediate refresh.
		if (isLocalize)
        {
            Localizing();
        }

		Localization.Instance.localizingAction += Localizing;
	}

	void OnDisable()
	{
		Localization.Instance.localizingAction -= Localizing;
	}

	void Start()
	{
		if (target == null)
		{
			target = GetComponent<Text>();
		}

		Localizing();
	}

	void Localizing()
	{
		isLocalize = true;

		if (target != null && !string.IsNullOrEmpty(code))
		{
			target.font = Localization.Instance.GetFont();
			target.text = Localization.Instance.Get(code);
		}
	}
}
