/*
 * Shows and hides a progress indicator with an optional timeout that runs a cancel action, and
 * passes test-board button presses on to GameManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManagerUI : MonoBehaviour {
	public GameObject progress;
	public GameObject testBoard;
	public Text LogText;
	
	public bool IsProgress{ get{ return (progress != null) ? progress.activeSelf : false; } }
	
	/// <summary>
	/// Held only from ShowProgress until the timeout fires or HideProgress runs.
	/// </summary>
	public System.Action progressCallback;
	
	public void ShowProgress(float cancelTime = 0, System.Action cancel = null)
	{
		// An earlier timeout is stopped, so it cannot run this call's cancel or hide early.
		StopCoroutine("CheckProgress");
		progressCallback = cancel;
		
		if(progress != null)
			progress.SetActive(true);
		
		// A cancelTime of zero or less keeps the indicator up with no timeout.
		if(cancelTime > 0)
			StartCoroutine("CheckProgress", cancelTime);
	}
	
	IEnumerator CheckProgress(float time)
	{
		yield return new WaitForSeconds(time);
		
		// Cleared after running, so it fires at most once per ShowProgress.
		if(progressCallback != null)
		{
			progressCallback();
			progressCallback = null;
		}
		
		HideProgress();
	}
	
	public void HideProgress()
	{
		// Because the timer is stopped and the callback dropped, hiding before the timeout means
		// the cancel action never runs.
		StopCoroutine("CheckProgress");
		
		progressCallback = null;
		
		if(progress != null)
			progress.SetActive(false);
	}
	
	public void ShowTest()
	{
		if(testBoard != null)
			testBoard.SetActive(true);
	}
	
	public void HideTest()
	{
		if(testBoard != null)
			testBoard.SetActive(false);
	}

	public void ResetStage()
	{
		GameManager.Instance.ResetStage();
	}
	
	public void ResetAnimal()
	{
		GameManager.Instance.ResetAnimal();
	}
	
	public void ClearStageALL()
	{
		GameManager.Instance.ClearALL();
	}

	public void ClearStage(int stage)
	{
		// Takes a 1-based stage number: stage 3 clears index 2.
		GameManager.Instance.ClearStage(stage-1);
	}

	public void AddCoin(int value)
	{
		GameManager.Instance.AddCoin(value);
	}

	public void SpendCoin(int value)
	{
		GameManager.Instance.SpendCoin(value);
	}
	
	public void AddLog(string text)
	{
		// Each entry is appended on a new line after the existing text.
		if(LogText != null)
			LogText.text += "\n" + text;
	}
}
