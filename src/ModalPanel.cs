using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The scene's one popup with a question, an optional sub question and icon, and up to four
/// buttons. NewChoice fills it from a ModalPanelDetails: texts are localization keys, formatted
/// with the given arguments; a button is shown for each button detail that is set, and a click on
/// it closes the popup and then runs that button's action.
/// </summary>
public class ModalPanel : MonoBehaviour
{
	public GameObject modalPanelObject;

	public Text question;
	public Text subQuestion;
	public Image iconImage;

	public Button button1;
	public Button button2;
	public Button button3;
	public Button button4;

	public Text button1Text;
	public Text button2Text;
	public Text button3Text;
	public Text button4Text;

	public bool isModalView { get; private set; }

	private static ModalPanel modalPanel;

	/// <summary>
	/// The ModalPanel in the scene; looked up again once the cached one is destroyed.
	/// </summary>
	public static ModalPanel Instance ()
	{
		if (!modalPanel) {
			modalPanel = FindObjectOfType (typeof(ModalPanel)) as ModalPanel;
			if (!modalPanel) {
				Debug.LogError ("There needs to be one active ModalPanel script on a GameObject in your scene.");
			}
		}
		return modalPanel;
	}

	void OnDestroy ()
	{
		if (modalPanel == this) {
			modalPanel = null;
		}
	}

	/// <summary>
	/// Shows the popup. questionArgs and subQuestionArgs fill the {0}.. places of the localized
	/// texts. On a TV the button at focusIndex (0 is button1) takes the focus.
	/// </summary>
	public void NewChoice (ModalPanelDetails details, object[] questionArgs = null, object[] subQuestionArgs = null, int focusIndex = 0)
	{
		modalPanelObject.SetActive (true);
		isModalView = true;

		question.text = Localize (details.question, questionArgs);

		if (subQuestion != null) {
			if (string.IsNullOrEmpty (details.subQuestion)) {
				subQuestion.gameObject.SetActive (false);
			} else {
				subQuestion.text = Localize (details.subQuestion, subQuestionArgs);
				subQuestion.gameObject.SetActive (true);
			}
		}

		if (iconImage != null) {
			if (details.iconImage != null) {
				iconImage.sprite = details.iconImage;
				iconImage.gameObject.SetActive (true);
			} else {
				iconImage.gameObject.SetActive (false);
			}
		}

		Button[] buttons = new Button[] { button1, button2, button3, button4 };
		Text[] buttonTexts = new Text[] { button1Text, button2Text, button3Text, button4Text };
		EventButtonDetails[] buttonDetails = new EventButtonDetails[] {
			details.button1Details,
			details.button2Details,
			details.button3Details,
			details.button4Details
		};

		for (int i = 0; i < buttons.Length; i++) {
			SetButton (buttons [i], buttonTexts [i], buttonDetails [i]);
		}

		if (GameManager.Instance.isTV && focusIndex >= 0 && focusIndex < buttons.Length) {
			if (buttons [focusIndex] != null && buttons [focusIndex].gameObject.activeSelf) {
				buttons [focusIndex].Select ();
			}
		}
	}

	void SetButton (Button button, Text buttonText, EventButtonDetails buttonDetails)
	{
		if (button == null) {
			return;
		}

		button.onClick.RemoveAllListeners ();

		if (buttonDetails == null) {
			button.gameObject.SetActive (false);
			return;
		}

		if (buttonText != null) {
			buttonText.text = Localize (buttonDetails.buttonTitle, null);
		}

		UnityAction action = buttonDetails.action;
		button.onClick.AddListener (delegate() {
			// Closed first, so an action that opens a new choice keeps it open.
			ClosePanel ();
			if (action != null) {
				action ();
			}
		});
		button.gameObject.SetActive (true);
	}

	public void ClosePanel ()
	{
		modalPanelObject.SetActive (false);
		isModalView = false;
	}

	string Localize (string key, object[] args)
	{
		if (string.IsNullOrEmpty (key)) {
			return string.Empty;
		}

		string text = Localization.Instance.Get (key);

		if (args != null && args.Length > 0) {
			text = string.Format (text, args);
		}
		return text;
	}
}
