/*
 * Drives a free-gift button with a countdown. Start reads availability from GameManager, fills the
 * timer text and button state, then starts Check, which polls once a second while the gift is
 * unavailable and refreshes the button when it becomes available. GetFreeGift claims the gift,
 * either through the coin collector and time refresh popups or by adding rewardValue directly,
 * then locks the button again. Language changes re-render the timer text.
 */
using UnityEngine;
using System.Collections;

public class FreeGiftButton : MonoBehaviour 
{
	public int rewardValue = 120;
	public UnityEngine.UI.Text textButtonName;
	public UnityEngine.UI.Text textGiftTime;
	public UnityEngine.UI.Text textGiftTimeSecond;
	public GameObject TimerUI;
	public UnityEngine.GameObject BlinkLine;
	public ColorTintImage icon;
	public Font timeFont;
	public string readyTimeText = "Ready";
	public string buttonName_01 = "Free gift";
	public string buttonName_02 = "Free gift in";
	public bool isShowHour = true;
	public CoinCollectUI coinCollector;
	public TimeRefreshUI timeRefreshUI;
	
	UnityEngine.UI.Button buttonGift;
	
	bool isAvailable = false;
	/// <summary>
	/// Set by Check; once true, re-enabling runs Start again, because Unity stops coroutines when
	/// the object is disabled.
	/// </summary>
	bool isInit = false;
	private bool isUpdate = true;

	void OnEnable()
	{
		if (Localization.Instance != null)
		{
			// Re-renders the timer text whenever the language changes.
			Localization.Instance.localizingAction += TimeTextUpdate;
		}

		if (isInit)
		{
			Start();
		}
	}
	
	void OnDisable()
	{
		if (Localization.Instance != null)
		{
			Localization.Instance.localizingAction -= TimeTextUpdate;
		}
	}

	void Start()
	{
		buttonGift = this.GetComponent<UnityEngine.UI.Button>();
		
		isAvailable = GameManager.Instance.CheckFreeGift();
		
		TimeTextUpdate();
		
		ButtonUpdate();
		
		StartCoroutine("Check");
	}
	
	IEnumerator Check()
	{
		isInit = true;
		
		while(true)
		{
			// While the gift is available the loop only waits; the button is refreshed on the poll
			// where availability turns true.
			if (isAvailable == false)
			{			
				TimeTextUpdate();			
				isAvailable = GameManager.Instance.CheckFreeGift();
				isUpdate = isAvailable;
				if(isUpdate)
				{
					ButtonUpdate();
				}
			}
			
			yield return new WaitForSeconds(1f);
		}
	}

	void TimeTextUpdate()
	{
		// More than one part means a running countdown shown in timeFont; a single part is the
		// localized ready text in the localized font. Without isShowHour, parts "12" and "30" give
		// "12:30".
		string[] timeTexts = GameManager.Instance.RemainFreeGift(isShowHour, Localization.Instance.Get(readyTimeText));
		if (textGiftTime != null)
		{
			if (timeTexts.Length > 1)
			{
				textGiftTime.font = timeFont;
			}
			else
			{
				textGiftTime.font = Localization.Instance.GetFont();
			}

			if (isShowHour)
			{
				textGiftTime.text = timeTexts[0];
			}
			else
			{
				if (timeTexts.Length > 1)
				{
					textGiftTime.text = timeTexts[0] + ":" + timeTexts[1];
				}
				else
				{
					textGiftTime.text = timeTexts[0];
				}
			}
		}

		// With isShowHour the second part goes to its own label with a leading colon, cleared when
		// there is only one part.
		if (isShowHour && textGiftTimeSecond != null)
		{
			if (timeTexts.Length > 1)
			{
				textGiftTimeSecond.font = timeFont;
				textGiftTimeSecond.text = ":" + timeTexts[1];
			}
			else
			{
				textGiftTimeSecond.font = Localization.Instance.GetFont();
				textGiftTimeSecond.text = string.Empty;
			}
		}
	}
	
	void ButtonUpdate()
	{
		isUpdate = false;
		if (buttonGift != null)
		{
			buttonGift.interactable = isAvailable;
		}
		
		if (TimerUI != null)
		{
			TimerUI.SetActive(!isAvailable);
		}

		if (textButtonName != null)
		{	
			textButtonName.font = Localization.Instance.GetFont();
			textButtonName.text = isAvailable ? Localization.Instance.Get(buttonName_01) : Localization.Instance.Get(buttonName_02);
		}

		if (icon != null)
		{
			icon.IsActive = isAvailable;
			if (icon.imageUI != null)
			{
				UnityEngine.Animator animator = icon.imageUI.GetComponent<Animator>();
				if (animator != null)
				{
					// The icon's Animator bool "Scale" follows availability.
					animator.SetBool("Scale", isAvailable);
				}
			}
		}

		if (BlinkLine != null) 
		{
			BlinkLine.SetActive(isAvailable);
		}
	}
	
	public void GetFreeGift()
	{
		// Availability is checked again through GameManager rather than the cached flag.
		if(GameManager.Instance.CheckFreeGift())
		{
			GameManager.Instance.UpdateFreeGift();

			if (coinCollector != null)
			{
				// With a coin collector, rewardValue is not added here; after the collect step a
				// random stage is passed to the time refresh popup, and isGetFreeGold is set.
				coinCollector.ShowCollect(() =>
				{
					int rndStage = GameManager.Instance.RandomStageIndex();
					if (timeRefreshUI != null)
					{
						timeRefreshUI.Show(rndStage, (bool isChange) => 
						{
							GameManager.Instance.UpdateHiddenStage(rndStage, isChange);
							QuestManager.Instance.UpdateQuest();
						});
					}
					GameManager.Instance.isGetFreeGold = true;
				});
			}
			else
			{
				// Without a collector, rewardValue coins (120 by default) are added directly.
				GameManager.Instance.AddCoin(rewardValue);
			}


			// Locks the button at once; Check picks it up and polls until the gift is available
			// again.
			isAvailable = false;
			ButtonUpdate();
		}
	}
}
