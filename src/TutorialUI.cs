/*
 * Tutorial panel that runs the caller's callback once on close, by button or Escape, and stores
 * IsTutorial as TRUE in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour
{
	private System.Action closeCallback = null;
	private bool isAction		= false;

	public bool IsEnable { get; private set; }

	private void OnEnable()
	{
		IsEnable = true;
	}

	private void OnDisable()
	{
		IsEnable = false;
	}

	private void Update()
	{
		if (IsEnable)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Close();
			}
		}
	}

	public void Show(System.Action callback)
	{
		isAction		    = false;
		closeCallback	    = callback;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		// Repeated closes do nothing until the next Show.
		if (isAction)
		{
			return;
		}
		isAction            = true;

		if (closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
        }

		PlayerPrefs.SetString("IsTutorial", "TRUE");
		// Written to disk at once, so the flag survives an abrupt quit.
		PlayerPrefs.Save();

        gameObject.SetActive(false);
	}
}
