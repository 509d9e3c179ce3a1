/*
 * Dialog that shows a localised message about a stage and tells the caller how it was closed. Show
 * clears GameManager.isTimeRefresh, fills the text and activates the panel. While active, the text
 * is rebuilt whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeRefreshUI : MonoBehaviour
{
	public Text contentText;
	public string content;

	private bool isAction = false;
	private System.Action<bool> closeCallback = null;

	private int stageIndex = -1;

	public bool IsEnable { get; private set; }

	private void OnEnable()
	{
		IsEnable = true;

		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction += UpdateDescription;
		}
	}

	private void OnDisable()
	{
		IsEnable = false;

		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction -= UpdateDescription;
		}
	}

	private void Update()
	{
		if (IsEnable)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape closes with isChange true.
				Close(true);
			}
		}
	}

	public void Show(int stage, System.Action<bool> callback)
	{
		isAction = false;
		closeCallback = callback;
		stageIndex = stage;

		if (GameManager.Instance != null)
		{
			GameManager.Instance.isTimeRefresh = false;

			UpdateDescription();
		}

		gameObject.SetActive(true);
	}

	public void UpdateDescription()
	{
		if (contentText != null)
		{
			StageData stageData = GameManager.Instance.GetStageData(stageIndex);

			contentText.font = Localization.Instance.GetFont();
			// The content key's text receives the 1-based stage number as {0} and the stage's
			// localised name as {1}, which is empty if the stage has no data.
			contentText.text = string.Format(Localization.Instance.Get(content), (stageIndex + 1), (stageData != null ? Localization.Instance.Get(stageData.nameCode) : string.Empty));
		}
	}

	public void Close(bool isChange)
	{
		if (isAction)
		{
			return;
		}

		// Only the first close reaches the callback; Show clears the flag.
		isAction = true;

		if (closeCallback != null)
		{
			closeCallback(isChange);
			closeCallback = null;
		}

		gameObject.SetActive(false);
	}
}
