/*
 * Stage detail panel showing one stage's artwork, star total, reward state and level buttons, with
 * actions to play, claim the reward, close or step to neighbouring stages. Show applies the
 * stage's sprites and runs InitStage. InitStage reads StageData from GameManager, picks the
 * default level, stores it in GameManager.currentLevel and lays out each button. RefreshUI and
 * ChangeStage cancel and restart InitStage with fresh data. Once PlayGame or Close sets isAction,
 * both ignore further calls until the next Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageLevelSelectUI : MonoBehaviour
{
	public RectTransform levelListTarget;
	public ToggleGroup levelToggleGroup;
	public List<StageLevelItemUI> levelButtons;
	public Image titleImage;
	public Image backgroundImage;
	public Image formImage;
	public Image coverNormalImage;
	public Image coverHardImage;
	public Image bridgeImage;
	public Text lockNormalMsg;
	public string normalMsg;
	public Sprite[] bridgeSprites;
	public Button playButton;
	public Button rewardButton;
	public RewardInfoUI rewardInfo;

	public List<StageInfoUI> stageInfo;

	public Text stageNameText;
	public Text starCountText;
	
	private bool isAction = false;
	private bool isInit = false;
	private System.Action closeCallback = null;

	private int stageIndex = -1;
	private StageData stageData = null;

	public bool IsEnable { get; private set; }

	private void OnEnable()
	{
		IsEnable = true;
		// While active, stage openings relayout the buttons; the handler is removed on disable.
		GameManager.OpenStageCallback += RefreshUI;
	}

	private void OnDisable()
	{
		IsEnable = false;
		GameManager.OpenStageCallback -= RefreshUI;
	}

	/// <summary>
	/// On the first Show isInit is false, so InitStage reuses the stageData fetched here; later
	/// calls pass true and fetch it again.
	/// </summary>
	public void Show(int stage, System.Action callback = null)
	{
		isAction = false;
		closeCallback = callback;
		stageIndex = stage;

		// stageInfo is indexed by stage. Without an entry for this stage, the previous sprites
		// stay.
		if (stageInfo != null && stageInfo.Count > stageIndex)
		{
			if (titleImage != null && stageInfo[stageIndex].Title != null)
			{
				titleImage.sprite = stageInfo[stageIndex].Title;
			}

			if (backgroundImage != null && stageInfo[stageIndex].Background != null)
			{
				backgroundImage.sprite = stageInfo[stageIndex].Background;
			}

			if (formImage != null)
			{
				formImage.color = stageInfo[stageIndex].FormColor;
			}
		}

		// Activated before StartCoroutine, which Unity refuses on an inactive object.
		gameObject.SetActive(true);

		stageData = GameManager.Instance.GetStageData(stageIndex);

		if (stageData != null)
		{
			if (playButton != null && stageData.isOpen())
			{
				playButton.Select();
			}
		}

		// Started by name so StopCoroutine("InitStage") in RefreshUI and ChangeStage can cancel
		// it.
		StartCoroutine("InitStage", isInit);
	}

	public void RefreshUI(int index)
	{
		StopCoroutine("InitStage");
		StartCoroutine("InitStage", true);
	}

	private IEnumerator InitStage(bool isRefresh)
	{
		isAction = true;
		isInit = true;
		
		if (GameManager.Instance != null)
		{
			if (isRefresh)
			{
				stageData = GameManager.Instance.GetStageData(stageIndex);
			}
			
			if (stageData != null)
			{
				InitUI();

				// Default level is stageData.level capped at the last level while the stage is not
				// clear. Once clear, it is capped at index 9 below 30 stars, at the last level
				// below 60, and is index 0 otherwise. For example, a cleared stage at level 12
				// with 25 stars selects index 9.
				int SelectedIndex = stageData.level;
				int hiddenStage = GameManager.Instance.GetHiddenStage();
				int hiddenLevel =  PlayerPrefs.GetInt("Hidden Level", -1);

				if (!stageData.isClear())
				{
					SelectedIndex = Mathf.Min(SelectedIndex, stageData.levelCount - 1);
				}
				else if (stageData.GetLevelScore() < 30)
				{
					SelectedIndex = Mathf.Min(SelectedIndex, 9);
				}
				else if (stageData.GetLevelScore() < 60)
				{
					SelectedIndex = Mathf.Min(SelectedIndex, stageData.levelCount - 1);
				}
				else
				{
					SelectedIndex = 0;
				}

				if(playButton != null)
				{
					playButton.interactable = stageData.isOpen();
				}
				// currentLevel is 1-based. Close resets it to -1, and PlayGame acts only when it
				// is above 0.
				GameManager.Instance.currentLevel = SelectedIndex + 1;

				Debug.Log("Select Index "+GameManager.Instance.currentLevel);

				for (int i = 0; i < stageData.levelCount; ++i)
				{
					if (levelButtons[i] != null)
					{
						// For the first ten buttons the fourth argument depends on progress (level
						// below i); for later ones it depends on the stage having fewer than 30
						// stars.
						if (i < 10)
						{
							levelButtons[i].Init(stageIndex, (i + 1), stageData.GetLevelScore(i), (stageData.level < i), 
								(stageData.LevelStatus[i] > -1), i == SelectedIndex, hiddenStage == stageIndex && i == hiddenLevel, levelToggleGroup, isRefresh);
						}
						else
						{
							levelButtons[i].Init(stageIndex, (i + 1), stageData.GetLevelScore(i), (stageData.GetLevelScore() < 30), 
								(stageData.LevelStatus[i] > -1), i == SelectedIndex, hiddenStage == stageIndex && i == hiddenLevel, levelToggleGroup, isRefresh);
						}
					}

					RectTransform recTransform = levelButtons[i].GetComponent<RectTransform>();

					// Positions come from stageInfo's LevelPosition; buttons without an entry go
					// to the origin.
					if (recTransform != null && stageInfo != null && stageInfo.Count > stageIndex)
					{
						if (stageInfo[stageIndex].LevelPosition.Count > i)
						{
							recTransform.anchoredPosition = stageInfo[stageIndex].LevelPosition[i];
						}
						else
						{
							recTransform.anchoredPosition = Vector2.zero;
						}
					}
				}
			}
		}
		isAction = false;
		yield return null;
	}

	private void InitUI()
	{
		if (stageData == null)
		{
			return;
		}

		if (stageNameText != null)
		{
			stageNameText.font = Localization.Instance.GetFont();

			if (stageData.isOpen())
			{
				// Level 4 of 15 gives "<name>(4/15)". Locked stages instead show "(LOCKED)", the
				// lock message and the normal cover.
				stageNameText.text = string.Format("{0}({1}/{2})", Localization.Instance.Get(stageData.nameCode), stageData.level, stageData.levelCount);
				if (coverNormalImage != null)
				{
					coverNormalImage.gameObject.SetActive(false);
				}
			}
			else
			{
				stageNameText.text = string.Format("{0}(LOCKED)", Localization.Instance.Get(stageData.nameCode));

				if (lockNormalMsg != null)
				{
					lockNormalMsg.font = Localization.Instance.GetFont();
					// normalMsg is a localisation key whose text receives stageIndex as {0}.
					lockNormalMsg.text = string.Format(Localization.Instance.Get(normalMsg), stageIndex);
				}

				if (coverNormalImage != null)
				{
					coverNormalImage.gameObject.SetActive(true);
				}
			}
		}

		if (starCountText != null)
		{
			// Stars earned over three per level, e.g. 24/45 for 15 levels.
			starCountText.text = string.Format("<color=#00ff00>{0}</color>/{1}", stageData.GetLevelScore(), stageData.levelCount * 3);
		}

		// Below 30 stars the hard cover shows and the bridge hides. At 30 or more, the bridge
		// shows only if bridgeSprites has a sprite for this stage index.
		if (stageData.GetLevelScore() < 30)
		{
			if (bridgeImage != null)
			{
				bridgeImage.gameObject.SetActive(false);
			}

			if (coverHardImage != null)
			{
				coverHardImage.gameObject.SetActive(true);
			}
		}
		else
		{
			if (bridgeImage != null)
			{
				if (bridgeSprites.Length > stageIndex)
				{
					bridgeImage.sprite = bridgeSprites[stageIndex];
					bridgeImage.gameObject.SetActive(true);
				}
				else
				{
					bridgeImage.gameObject.SetActive(false);
				}
			}

			if (coverHardImage != null)
			{
				coverHardImage.gameObject.SetActive(false);
			}
		}

		if (rewardInfo != null)
		{
			int num = 0;

			// Only coin rewards show a count; other types show the icon with 0.
			if (stageData.rewardType == ItemType.Coin)
			{
				num = stageData.rewardValue;
			}

			rewardInfo.Change(stageData.rewardIcon, num);
		}

		if (rewardButton != null)
		{
			if (stageData.isReward)
			{
				rewardButton.interactable = false;
			}
			else
			{
				// Claimable only with three stars on every level and the reward not yet received.
				rewardButton.interactable = (stageData.GetLevelScore() >= (stageData.levelCount * 3));
			}
		}
	}

	public void GetReward()
	{
		if (stageData == null)
		{
			return;
		}

		// The button is disabled only if stageData reports the reward received when the callback
		// runs.
		stageData.ReceiveReward((bool isSuccess) =>
		{
			if (stageData.isReward)
			{
				rewardButton.interactable = false;
			}
		});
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

	public void PlayGame()
	{
		if (isAction)
		{
			return;
		}

		// isAction is set only when a level is selected, so PlayGame stays callable otherwise.
		if (GameManager.Instance.currentLevel > 0)
		{
			isAction = true;
			GameManager.Instance.PlayGame();
		}
	}

	public void Close()
	{
		if (isAction)
		{
			return;
		}

		// Blocks a second close, e.g. Escape plus button; Show clears it.
		isAction = true;

		if (closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
		}

		GameManager.Instance.currentLevel = -1;
		gameObject.SetActive(false);
	}

	public void PrevStage()
	{
		if (stageIndex > 0)
		{
			stageIndex--;
			ChangeStage();
		}
	}

	public void NextStage()
	{
		// Bounded by GameManager's stage count, not by the length of stageInfo.
		if (stageIndex < (GameManager.Instance.stageData.Count - 1))
		{
			stageIndex++;
			ChangeStage();
		}
	}

	public void ChangeStage()
	{
		if (stageInfo != null && stageInfo.Count > stageIndex)
		{
			if (titleImage != null && stageInfo[stageIndex].Title != null)
			{
				titleImage.sprite = stageInfo[stageIndex].Title;
			}

			if (backgroundImage != null && stageInfo[stageIndex].Background != null)
			{
				backgroundImage.sprite = stageInfo[stageIndex].Background;
			}

			if (formImage != null)
			{
				formImage.color = stageInfo[stageIndex].FormColor;
			}
		}

		StopCoroutine("InitStage");
		StartCoroutine("InitStage", true);

		// Sends the new 1-based stage to listeners such as StageMenu.InitScroll, which scrolls to
		// it.
		if (GameManager.StageSelectCallback != null)
		{
			GameManager.StageSelectCallback(stageIndex + 1, true);
		}
	}
}

[System.Serializable]
public class StageInfoUI
{
	public Sprite Title;
	public Sprite Background;
	public Color FormColor;
	public List<Vector2> LevelPosition;
}
