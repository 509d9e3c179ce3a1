/*
 * Drives the in-game HUD and its pause, failed and clear screens from the single `type` field.
 * Each entry point (ShowPause, ShowResult, ShowCurrent, the revive paths) sets `type` and then
 * calls CheckUI, which activates the matching group, deactivates the others, and sets up banners,
 * buttons and labels for it. Pausing sets Time.timeScale to 0. Resuming runs the Count coroutine
 * on real time, then restores the scale and either runs a stored callback (revive) or returns to
 * the HUD. Coin changes from GameManager's static callbacks are animated by CoinCounter, which
 * shares coinValue and afterCoin with CheckUI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GalberioLibs;

public class GameUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it holds the most recently awakened instance.
	/// </summary>
	public static GameUI Instance = null;

	public enum TypeUI {
		GameUI,
		PauseUI,
		FailedUI,
		ClearUI
	}

	/// <summary>
	/// Changing this has no visible effect until CheckUI runs.
	/// </summary>
	public TypeUI type;

	/// <summary>
	/// In stage mode ChangeLevel writes the current level here; in infinite mode Update overwrites
	/// these with the score every frame.
	/// </summary>
	public Text[] textLevel;
	public Text[] textLevelTail;
	public Text[] textStageInfo;

	public Text textStageName;
	public Text textCount;

	public Text textCoins;
	/// <summary>
	/// Coins per second for the counter animation; going from 100 to 300 at 100 takes 2 seconds.
	/// </summary>
	public float countCoinSpeed = 100f;

	public Text starTotalCount;
	public Image starImage;
	public Sprite[] starSprites;

	public GameObject buttonADs;
	public GameObject buttonRevive;
	public GameObject buttonRevive2;
	public GameObject buttonNoADs;
	public Text textRevivePrice;
	/// <summary>
	/// ReviveWithCoin charges this. It keeps 200 until UpdateRevivePrice recomputes it when the
	/// failed screen opens in infinite mode.
	/// </summary>
	private int revivePrice = 200;
	public GameObject imageReviveADs;
	public GameObject reviveADsGroup;
	public NoADsUI noADsUI;

	public GameObject gameGroup;
	public GameObject pauseGroup;
	public GameObject failGroup;
	public GameObject clearGroup;
	public GameObject pauseADsForm;
	public GameObject pauseButton;

	public Selectable pauseFirstSelect;
	public Selectable failFirstSelect;
	public Selectable clearFirstSelect;
	public GameObject SelectObject;

	public GameObject[] questIconObject;
	public GameObject questTextObject;
	public Text questCompleteText;
	/// <summary>
	/// Localization key whose text is a format string receiving the completed quest count as {0}.
	/// </summary>
	public string questCompleteMsg;

	//Coinエラー時に表示するポップアップ
	public Animator BuyGoldPopup;

	//Capture Function
	public CaptureResult captureGroup;
	public GameObject captureClear;
	public GameObject[] captureHide;
	public GameObject[] captureShow;
	public RawImage[] captureRawImages;
	public Image[] captureTypeImage;
	public Sprite[] captureTypeSprites;
	/// <summary>
	/// Width in pixels of captures; HandleRecordingStarted derives the height from the screen
	/// aspect ratio.
	/// </summary>
	public int captureSize = 480;

	//SNS Instances.
	public float captureShowDelay = 1f;
	public string sharedMessage = "'FolloWay' test send game result to other apps.";
	public string sharedMessageIOS = string.Empty;

	//在庫確認失敗時のポップアップリファレンス
	public ModalPanelDetails CoinError;

	//隠れ家発見用の画像リファレンス
	public HiddenStageUI HiddenChoice;
	//Pause.
	public bool isInfinite = false;
	/// <summary>
	/// Lets Resume and ResumeRevive start only one Count coroutine per pause; ShowPause and
	/// ReviveUI reset it to false.
	/// </summary>
	private bool isResume = false;
	public int ResumeTime = 3;
	/// <summary>
	/// The coin total the counter last settled on; afterCoin is the number currently displayed,
	/// which differs from it mid-animation.
	/// </summary>
	private int coinValue = 0;
	private int afterCoin = 0;
	private int questCount = 0;
	/// <summary>
	/// True while CoinCounter is animating, so ChangeCoin stops the running counter before starting
	/// a new one.
	/// </summary>
	private bool isCoinCount = false;
	/// <summary>
	/// Set by ShowResult; decides whether CheckResult waits for a thumbnail and which capture type
	/// sprite is used.
	/// </summary>
	private bool isRecorded = false;
	private bool isThumbnail = false;

	/// <summary>
	/// Shared by Revive and ShowNoADs, so neither starts while the other is still pending.
	/// </summary>
	private bool isBusy = false;
	/// <summary>
	/// True after an advert revive in the current run; hides the advert revive option and the
	/// no-ads button until Restart clears it.
	/// </summary>
	private bool isReviveAD = false;

	/// <summary>
	/// Set while the hidden choice popup is open, so OnApplicationPause does not push the pause
	/// screen over it.
	/// </summary>
	private bool isDontPause = false;
	private bool isBuyGold = false;

	/// <summary>
	/// Run at the end of Count instead of ShowCurrent; null for a plain resume.
	/// </summary>
	private System.Action resumeCallback;

	private Texture2D captureTexture;

	void Awake ()
	{
		Instance = this;
		// Subscribed here and removed in OnDestroy, so the static events never call into a
		// destroyed UI.
		GameManager.AddCoinCallback += ChangeCoin;
		GameManager.SpendCoinCallback += ChangeCoin;
	}
	
	void OnDestroy ()
	{
		Instance = null;
		GameManager.AddCoinCallback -= ChangeCoin;
		GameManager.SpendCoinCallback -= ChangeCoin;
	}
	
	void HandleRecordingStarted ()
	{
		// With captureSize 480 on a 1080x1920 screen, h = 480 * 1920 / 1080 ≈ 853.3, truncated to
		// 853.
		float h = captureSize * ((float)Screen.height/Screen.width);
		captureTexture = new Texture2D (captureSize, (int)h);
	}
	
	void HandleThumbnailTextureReady (Texture2D texture, bool portrait)
	{
		captureTexture = texture;
		// CheckResult polls this flag to stop waiting for the thumbnail.
		isThumbnail = true;
		Debug.Log ("Take Thumnail OK!");
	}

	// Use this for initialization
	void Start ()
	{
		// Hands Capture to whichever manager runs this scene.
		if (isInfinite == false) {
			StageManager.Instance.captuerAction = Capture;
		} else {
			InfiniteManager.Instance.captuerAction = Capture;
		}

		CheckUI ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape is ignored while a progress indicator, modal, hidden choice or no-ads popup is
		// up, so the key only acts when no popup covers the screen.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (GameManager.Instance != null && GameManager.Instance.IsProgress) {
				return;
			}
			if (ModalPanel.Instance ().isModalView) {
				return;
			}
			if (HiddenChoice != null && HiddenChoice.IsEnable) {
				return;
			}
			if (noADsUI != null && noADsUI.IsEnable) {
				return;
			}
			if (type == TypeUI.GameUI) {
				if (isInfinite == false) {
					// Once the game is over no pause screen is opened.
					if (StageManager.Instance.isGameOver) {
						return;
					}
				} else {
					if (InfiniteManager.Instance.isGameOver) {
						return;
					}
				}
				ShowPause ();
			} else if (type == TypeUI.PauseUI) {
				Resume ();
			} else {
				// On pause-free result screens Escape closes the capture overlay first, then the
				// buy-gold popup, and otherwise leaves for the title unless the coin collect UI is
				// open.
				if (captureClear != null && captureClear.activeSelf) {
					captureClear.SetActive (false);
				} else if (isBuyGold) {
					HideBuyGold();
				} else if (!CoinCollectUI.IsEnable) {
					MoveTitle ();
				}
			}
		}
		if (isInfinite == true && type == TypeUI.GameUI && textLevel != null) {
			for (int i = 0; i < textLevel.Length; i++) {
				if (textLevel [i] != null) {
					textLevel [i].text = InfiniteManager.Instance.GetScore ().ToString ();
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the screen from `type`. It resets Time.timeScale to 1, so a caller that pauses
	/// (ShowPause) must set the scale to 0 after calling it.
	/// </summary>
	void CheckUI ()
	{
		// Config
		Time.timeScale = 1f;
		if (GameManager.Instance != null) {
			coinValue = GameManager.Instance.GetCoin ();
			afterCoin = coinValue;
			// coinValue equals itself here, so CoinCounter skips the animation and just writes the
			// number.
			ChangeCoin (coinValue);
		}
		if (SelectObject != null) {
			SelectObject.SetActive (false);
		}
		if (QuestManager.Instance != null) {
			questCount = QuestManager.Instance.GetCompleteCount ();
			if (questIconObject != null) {
				for (int i = 0; i < questIconObject.Length; i++) {
					if (questIconObject [i] != null) {
						// Quest icons and text appear only when at least one quest is complete.
						questIconObject [i].SetActive (questCount > 0);
					}
				}
			}
			if (questTextObject != null) {
				questTextObject.SetActive (questCount > 0);
				if (questCompleteText != null) {
					questCompleteText.font = Localization.Instance.GetFont ();
					questCompleteText.text = string.Format (Localization.Instance.Get (questCompleteMsg), questCount);
				}
			}
		}
		// state check.
		if (gameGroup != null) {
			if (type == TypeUI.GameUI) {
				GameManager.ResumeSound ();
				if (AdsRandomBanner.Instance != null) {
					AdsRandomBanner.Instance.HideBanner ();
				}
				if (pauseButton != null) {
					pauseButton.SetActive (true);
				}
				gameGroup.SetActive (true);
			} else {
				gameGroup.SetActive (false);
			}
		}
		if (pauseGroup != null) {
			if (type == TypeUI.PauseUI) {
				if (AdsRandomBanner.Instance != null) {
					AdsRandomBanner.Instance.HideBanner ();
				}
				pauseGroup.SetActive (true);
			} else {
				pauseGroup.SetActive (false);
			}
		}
		if (failGroup != null) {
			if (type == TypeUI.FailedUI) {
				failGroup.SetActive (true);
				// On TV builds focus goes to the first button so a controller can navigate.
				if (GameManager.Instance.isTV && failFirstSelect != null) {
					if (SelectObject != null) {
						SelectObject.SetActive (true);
					}
					failFirstSelect.Select ();
					Debug.Log ("Failed Select");
				}
				if (starTotalCount != null) {
					StageData data = GameManager.Instance.GetStageData ();
					// Earned stars in green over three per level; 20 levels with 35 stars earned
					// shows "35/60".
					starTotalCount.text = string.Format ("<color=#00ff00>{0}</color>/{1}", data.GetLevelScore (), data.levelCount * 3);
				}
				if (isInfinite) {
					UpdateRevivePrice ();
				}
				if (buttonADs != null) {
					if (GameManager.Instance != null) {
						if (!GameManager.Instance.isTV) {
							// The advert button appears only off TV and when CheckShowADCount
							// allows it.
							buttonADs.SetActive (GameManager.Instance.CheckShowADCount ());
						} else {
							buttonADs.SetActive (false);
						}
					} else {
						buttonADs.SetActive (false);
					}
				}
				CheckNoAdsButton();
				if (AdsRandomBanner.Instance != null) {
					AdsRandomBanner.Instance.ShowBanner ();
				}
				if (isInfinite) {
					CheckReviveADsUI();
				}
			} else {
				failGroup.SetActive (false);
			}
		}
		if (clearGroup != null) {
			if (type == TypeUI.ClearUI) {
				clearGroup.SetActive (true);
				if (GameManager.Instance.isTV && clearFirstSelect != null) {
					if (SelectObject != null) {
						SelectObject.SetActive (true);
					}
					clearFirstSelect.Select ();
				}
				if (AdsRandomBanner.Instance != null) {
					AdsRandomBanner.Instance.ShowBanner ();
				}
			} else {
				clearGroup.SetActive (false);
			}
		}
		//Stage info active.
		if (GameManager.Instance != null && textStageInfo != null) {
			for (int i = 0; i < textStageInfo.Length; i++) {
				if (textStageInfo [i] != null) {
					if (!isInfinite) {
						// The stage index is zero-based and shown one-based; index 4 displays "5.
						// " followed by the name.
						int stageNumber = GameManager.Instance.GetStageIndex () + 1;
						if (stageNumber > 0) {
							StageData data = GameManager.Instance.GetStageData (stageNumber - 1);
							// An empty nameCode falls back to the raw name; otherwise the code is
							// localized.
							string stageName = string.IsNullOrEmpty (data.nameCode) ? data.name : Localization.Instance.Get (data.nameCode);
							textStageInfo [i].font = Localization.Instance.GetFont ();
							textStageInfo [i].text = string.Format ("{0}. {1}", stageNumber, stageName);
						}
					} else {
						textStageInfo [i].text = InfiniteManager.Instance.GetScore ().ToString ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the stage title, level number and ordinal suffix after a restart. Stage mode takes
	/// the level from StageManager; infinite mode takes the stage and score from InfiniteManager.
	/// </summary>
	public void ChangeLevel ()
	{
		if (GameManager.Instance == null) {
			return;
		}
		StageData data = null;
		if (!isInfinite) {
			data = GameManager.Instance.GetStageData (GameManager.Instance.GetStageIndex ());
		} else {
			data = GameManager.Instance.GetStageData (InfiniteManager.Instance.GetStage ());
		}
		
		if (data != null) {
			int stageLevel = 1;
			if (!isInfinite) {
				stageLevel = StageManager.Instance.currentLevel;
			} else {
				stageLevel = InfiniteManager.Instance.GetScore ();
			}
			// active title
			if (textStageName != null) {
				string stageName = string.IsNullOrEmpty (data.nameCode) ? data.name : Localization.Instance.Get (data.nameCode);
				textStageName.font = Localization.Instance.GetFont ();
				textStageName.text = stageName;
			}
			// active current level
			if (textLevel != null) {
				Tween tween = null;
				for (int i = 0; i < textLevel.Length; i++) {
					if (textLevel [i] != null) {
						textLevel [i].text = stageLevel.ToString ();
						if (!isInfinite) {
							tween = textLevel[i].GetComponent<Tween>();
							if (tween != null) {
								// Replays the level number's tween in stage mode.
								tween.Reset(true);
							}
						}
					}
				}
			}
			if (textLevelTail != null) {
				for (int i = 0; i < textLevelTail.Length; i++) {
					if (textLevelTail [i] != null) {
						if (!isInfinite) {
							textLevelTail[i].gameObject.SetActive(true);
							// 11 to 19 take "th"; otherwise the last digit decides, so 12 gives
							// "th", 22 "nd", 23 "rd" and 10 "th".
							if (10 < stageLevel && stageLevel < 20) {
								textLevelTail [i].text = "th";
							} else if (stageLevel % 10 == 1) {
								textLevelTail [i].text = "st";
							} else if (stageLevel % 10 == 2) {
								textLevelTail [i].text = "nd";
							} else if (stageLevel % 10 == 3) {
								textLevelTail [i].text = "rd";
							} else {
								textLevelTail [i].text = "th";
							}
						} else {
							// Infinite mode shows a bare score, so the suffix is hidden.
							textLevelTail [i].gameObject.SetActive (false);
						}
					}
				}
			}
		}
	}

	public void HidePause() {
		if (pauseButton != null) {
			pauseButton.SetActive (false);
		}
	}
	
	/// <summary>
	/// The no-ads purchase button shows only when adverts are still on and no advert revive was
	/// used this run.
	/// </summary>
	private void CheckNoAdsButton() {
		bool isNoAds = GameManager.Instance.IsNoADs;
		if (buttonNoADs != null) {
			if (!isReviveAD) {
				buttonNoADs.SetActive(!isNoAds);
			} else {
				buttonNoADs.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The coin revive button is always shown. The advert revive is hidden when offline or after
	/// one use, and imageReviveADs marks it as an advert when adverts are on.
	/// </summary>
	private void CheckReviveADsUI() {
		bool isNoAds = GameManager.Instance.IsNoADs;
		if (buttonRevive != null) {
			buttonRevive.SetActive(true);
		}
		if (buttonRevive2 != null) {
			if (imageReviveADs != null) {
				if (!isNoAds) {
					imageReviveADs.SetActive(true);
				} else {
					imageReviveADs.SetActive(false);
				}
			}
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				buttonRevive2.SetActive(false);
			} else {
				buttonRevive2.SetActive(!isReviveAD);
			}
		}
		if (reviveADsGroup != null) {
			reviveADsGroup.SetActive(!isReviveAD);
		}
	}
	
	private void UpdateRevivePrice() {
		int count = InfiniteManager.Instance.CheckRevive();
		// The price doubles with each revive: count 0 gives 50, 1 gives 100, 3 gives 400.
		revivePrice = Mathf.RoundToInt(50*Mathf.Pow(2,count));
		if (textRevivePrice != null) {
			textRevivePrice.text = revivePrice.ToString();
		}
	}

	/// <summary>
	/// Hides every group without touching `type`; callers then set `type` and call CheckUI.
	/// </summary>
	private void HideALL ()
	{
		// state checkpoint 
		if (SelectObject != null) {
			SelectObject.SetActive (false);
		}
		if (gameGroup != null) {
			gameGroup.SetActive (false);
		}
		if (pauseGroup != null) {
			pauseGroup.SetActive (false);
		}
		if (failGroup != null) {
			failGroup.SetActive (false);
		}
		if (clearGroup != null) {
			clearGroup.SetActive (false);
		}
	}

	// For Game Key UI.
	public void JumpKey ()
	{
		StageManager.Instance.JumpKey ();
	}

	public void JumpKeyUp ()
	{
		StageManager.Instance.JumpKeyUp ();
	}

	/// <summary>
	/// When adverts are on and the play count is a multiple of 5 (10 yes, 11 no), an interstitial
	/// plays first. The restart runs in its callback whatever isSuccess is.
	/// </summary>
	public void Restart ()
	{
		if (!GameManager.Instance.IsNoADs) {
			if (GameManager.Instance.GetPlayCount () % 5 == 0) {
				if (GameManager.Instance != null) {
					//インタースティシャルの間にOnApplicationPouse呼ばれるので回避、リスタートでResume呼ばないから問題ないはず
					GameManager.Instance.ShowProgress ();
				}
				GameManager.PauseSound ();
				GameManager.Instance.ShowInterstitialAD ((bool isSuccess) => {
					if (GameManager.Instance != null) {
						GameManager.Instance.HideProgress ();
					}
					HideALL();
					if (isInfinite == false) {
						StageManager.Instance.Restart ();
					} else {
						InfiniteManager.Instance.Restart ();
					}
					ChangeLevel ();
					// Cleared so the next run can use an advert revive again.
					isReviveAD = false;
				});
			} else {
				HideALL();
				if (isInfinite == false) {
					StageManager.Instance.Restart ();
				} else {
					InfiniteManager.Instance.Restart ();
				}
				ChangeLevel ();
				isReviveAD = false;
			}
		} else {
			HideALL();
			if (isInfinite == false) {
				StageManager.Instance.Restart ();
			} else {
				InfiniteManager.Instance.Restart ();
			}
			ChangeLevel ();
			isReviveAD = false;
		}
	}
	
	public void Revive() {
		// Does nothing offline, the same case in which CheckReviveADsUI hides the button.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		// isBusy blocks a second tap while the advert is showing; ReviveResult clears it.
		if (!isBusy) {
			isBusy = true;
			// With adverts disabled the revive happens at once, with no advert.
			if (GameManager.Instance.IsNoADs) {
				ReviveResult ();
			} else {
				GameManager.PauseSound();
				if (GameManager.Instance != null) {
					GameManager.Instance.ShowProgress();
				}
				GameManager.Instance.ShowInterstitialAD((bool isSuccess) => {
					if (GameManager.Instance != null) {
						GameManager.Instance.HideProgress();
					}
					// Runs whether the advert succeeded or not.
					ReviveResult();
					GameManager.ResumeSound();
				});
			}
			if (QuestManager.Instance != null) {
				// Quest progress is reported as soon as the revive starts, before the advert
				// callback.
				QuestManager.Instance.QuestCheck(eQuestType.ReviveADs, 0, 0);
			}
		}
	}
	
	private void ReviveResult() {
		ReviveUI ();
		isBusy = false;
		isReviveAD = true;
	}

	/// <summary>
	/// Charges revivePrice. When SpendCoin refuses, the CoinError modal opens; its first button
	/// does nothing and its second opens the buy-gold popup.
	/// </summary>
	public void ReviveWithCoin ()
	{
		if (GameManager.Instance != null) {
			//在庫のチェック
			if (GameManager.Instance.SpendCoin (revivePrice) == true) { 
				ReviveUI (true);
				if (QuestManager.Instance != null) {
					QuestManager.Instance.QuestCheck(eQuestType.Revive, 0, 0);
				}
				//在庫不足時のポップアップを作る
			} else {
				ModalPanel modalPanel = ModalPanel.Instance ();
				if (modalPanel != null) {
					CoinError.button1Details.action = delegate() {
						return;
					};
					CoinError.button2Details.action = ShowBuyGold;
					modalPanel.NewChoice (CoinError);
				}
			}
		}
	}
	
	/// <summary>
	/// Same flow as ReviveWithCoin but charges the price passed by the caller.
	/// </summary>
	public void ReviveWithCoin2 (int value)
	{
		if (GameManager.Instance != null) {
			//在庫のチェック
			if (GameManager.Instance.SpendCoin (value) == true) { 
				ReviveUI (true);
				if (QuestManager.Instance != null) {
					QuestManager.Instance.QuestCheck(eQuestType.Revive, 0, 0);
				}
				//在庫不足時のポップアップを作る
			} else { 
				ModalPanel modalPanel = ModalPanel.Instance ();
				if (modalPanel != null) {
					CoinError.button1Details.action = delegate() {
						return;
					};
					CoinError.button2Details.action = ShowBuyGold;
					modalPanel.NewChoice (CoinError);
				}
			}
		}
	}

	/// <summary>
	/// Shows the pause screen and counts down, then revives in the callback, so play continues only
	/// after the countdown. isCount is true for coin revives and false for advert revives.
	/// </summary>
	private void ReviveUI (bool isCount = false)
	{
		HideALL ();
		type = TypeUI.PauseUI;
		CheckUI ();
		// Reset so ResumeRevive is not blocked by an earlier resume.
		isResume = false;

		// Resume.
		ResumeRevive (delegate { 
			if (isInfinite == false) {
				StageManager.Instance.Revive (isCount);
			} else {
				InfiniteManager.Instance.Revive (isCount);
			}
		});
	}

	// Resume Into UI.
	public void Resume ()
	{
		// A second press during the countdown is ignored until ShowPause resets isResume.
		if (isResume == false) {
			isResume = true;
			resumeCallback = null;
			StartCoroutine ("Count");
		}
	}

	public void ResumeRevive (System.Action callback)
	{
		if (isResume == false) {
			isResume = true;
			resumeCallback = callback;
			StartCoroutine ("Count");
		}
	}

	// Pop Up Choice 
	public void ChoiceDouble (System.Action<bool> callback)
	{
		if (HiddenChoice != null) {
			isDontPause = true;
			HiddenChoice.Show (delegate(bool isDouble) {
				isDontPause = false;
				if (callback != null) {
					callback (isDouble);
				}
			});
		} else if (callback != null) {
			callback (false);
		}
	}

	public void ShowCurrent ()
	{
		type = TypeUI.GameUI;
		CheckUI ();
	}

	/// <summary>
	/// Only `type` and the record flag are set here; CheckUI runs at the end of CheckResult, which
	/// can be up to 3 seconds later for recorded results.
	/// </summary>
	public void ShowResult (bool isClear, bool isRecord = false)
	{
		if (isClear) {
			type = TypeUI.ClearUI;
		} else {
			type = TypeUI.FailedUI;
		}
		isRecorded = isRecord;
		StartCoroutine ("CheckResult");
	}

	private IEnumerator CheckResult ()
	{
		if (isRecorded) {
			float waitTime = Time.realtimeSinceStartup;
			// Waits up to 3 real seconds for the thumbnail and then goes on with whatever
			// captureTexture holds.
			while (!isThumbnail && Time.realtimeSinceStartup - waitTime <= 3f) {
				yield return null;
			}
			if (captureRawImages != null) {
				for (int i = 0; i < captureRawImages.Length; i++) {
					captureRawImages [i].texture = captureTexture;
				}
			}
			if (captureTypeImage != null && captureTypeSprites != null) {
				for (int i =0; i < captureTypeImage.Length; i++) {
					// Sprite 0 marks recorded results and sprite 1 the others; a missing sprite
					// hides the icon instead.
					if (captureTypeSprites [0] != null) {
						captureTypeImage [i].sprite = captureTypeSprites [0];
					} else {
						captureTypeImage [i].gameObject.SetActive (false);
					}
				}
			}
			// Cleared so the next recorded result waits for a new thumbnail.
			isThumbnail = false;
		} else {
			if (captureTypeImage != null && captureTypeSprites != null) {
				for (int i =0; i < captureTypeImage.Length; i++) {
					if (captureTypeSprites [1] != null) {
						captureTypeImage [i].sprite = captureTypeSprites [1];
					} else {
						captureTypeImage [i].gameObject.SetActive (false);
					}
				}
			}
		}
		CheckUI ();
	}

	public void ShowPause ()
	{
		type = TypeUI.PauseUI;
		CheckUI ();
		isResume = false;
		if (textCount != null) {
			textCount.text = "||";
		}
		if (AdsRandomBanner.Instance != null) {
			if (!GameManager.Instance.IsNoADs) {
				if (pauseADsForm != null) {
					pauseADsForm.SetActive(true);
				}
			}
			AdsRandomBanner.Instance.ShowPauseBanner ();
		}
		// Set after CheckUI because CheckUI resets the scale to 1.
		Time.timeScale = 0f;
	}

	public void MoveTitle ()
	{
		GameManager.ResumeSound ();
		if (AdsRandomBanner.Instance != null) {
			AdsRandomBanner.Instance.HideBanner ();
		}
		GameManager.Instance.MoveTitle ();
	}

	/// <summary>
	/// Uses realtimeSinceStartup because Time.timeScale is 0 while paused. With ResumeTime 3 it
	/// shows 3, 2 and 1, and stops at 2.95 seconds, before 0 would appear.
	/// </summary>
	public IEnumerator Count ()
	{
		float curTime = Time.realtimeSinceStartup;
		float timer = 0f;
		while (timer < ResumeTime - 0.05f) {
			timer = Time.realtimeSinceStartup - curTime;
			if (textCount != null) {
				textCount.text = (ResumeTime - (int)timer).ToString ();
			}
			yield return null;
		}
		Time.timeScale = 1f;
		if (AdsRandomBanner.Instance != null) {
			if (pauseADsForm != null) {
				pauseADsForm.SetActive(false);
			}
			AdsRandomBanner.Instance.HidePauseBanner ();
		}
		// Revives continue through the stored callback; a plain resume returns to the HUD.
		if (resumeCallback != null) {
			resumeCallback ();
		} else {
			ShowCurrent ();
		}
	}

	/// <summary>
	/// Negative values show "0" with no animation. Restarting the counter keeps afterCoin, so the
	/// new animation starts from the number on screen.
	/// </summary>
	private void ChangeCoin (int value)
	{
		if (value >= 0) {
			if (isCoinCount == true) {
				StopCoroutine ("CoinCounter");
			}
			StartCoroutine ("CoinCounter", value);
		} else if (textCoins != null) {
			textCoins.text = "0";
		}
	}
	
	/// <summary>
	/// starCount indexes starSprites directly; a null entry hides the image.
	/// </summary>
	public void ChangeStar(int starCount) {
		if (starImage != null && starSprites != null) {
			if (starSprites[starCount] != null) {
				starImage.sprite = starSprites[starCount];
				starImage.gameObject.SetActive(true);
			} else {
				starImage.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Animates from the displayed value to the new one. Going from 100 to 150 at speed 100 takes
	/// 0.5 seconds, with the text updated at each frame end.
	/// </summary>
	private IEnumerator CoinCounter (int value)
	{
		if (coinValue != value) {
			isCoinCount = true;
			int before = afterCoin;
			float duration = Mathf.Abs ((before - value) / countCoinSpeed);
			float timer = 0f;
			while (timer < 1f) {
				timer = Mathf.Min (1f, timer + Time.deltaTime / duration);
				afterCoin = (int)Mathf.Lerp (before, value, timer);
				if (textCoins != null) {
					textCoins.text = afterCoin.ToString ();
				}
				yield return new WaitForEndOfFrame ();
			}
			// Reached only when the animation completes; an interrupted run leaves afterCoin as
			// the starting point for the next one.
			coinValue = value;
		}
		afterCoin = coinValue;
		if (textCoins != null) {
			textCoins.text = coinValue.ToString ();
		}
		yield return null;
		isCoinCount = false;
	}

	/// <summary>
	/// Given to the stage or infinite manager in Start; does nothing without captureGroup.
	/// </summary>
	public void Capture (float delay, System.Action callback)
	{
		if (captureGroup != null) {
			captureGroup.InitCapture (delay, captureSize, captureHide, captureShow, callback);
		}
	}

	public void SharedResult ()
	{
		if (isRecorded) {
		} else {
			// Captures now, shows the clear overlay, then opens the share sheet after
			// captureShowDelay seconds.
			Capture (0f, delegate {
				if (captureClear != null) {
					captureClear.SetActive (true);
				}
				Invoke ("ShowShared", captureShowDelay);
			});
		}
	}

	public void ShowShared ()
	{
		Debug.Log ("Show Shared!!!!!!");
		// Sharing is skipped on TV builds.
		if (GameManager.Instance.isTV) {
			return;
		}
		if (isRecorded == false) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// iOS uses its own message key; both share the file at
				// persistentDataPath/Screenshot.png.
				Util.SharedData (Localization.Instance.Get (sharedMessageIOS), Application.persistentDataPath + "/Screenshot.png");
			} else {
				Util.SharedData (Localization.Instance.Get (sharedMessage), Application.persistentDataPath + "/Screenshot.png");
			}
		}
	}
	
	/// <summary>
	/// isBuyGold changes only when the popup exists, so Escape never waits on a missing popup.
	/// </summary>
	public void ShowBuyGold() {
		if (BuyGoldPopup != null) {
			BuyGoldPopup.Play("pop_setting_open");
			isBuyGold = true;
		}
	}
	
	public void HideBuyGold() {
		if (BuyGoldPopup != null) {
			BuyGoldPopup.Play("pop_setting_close");
			isBuyGold = false;
		}
	}

	/// <summary>
	/// Same as ChoiceDouble, except TV builds always get false without the popup.
	/// </summary>
	public void ShowHiddenChoice (System.Action<bool> callback)
	{
		if (GameManager.Instance.isTV == false && HiddenChoice != null) {
			isDontPause = true;
			HiddenChoice.Show (delegate(bool isDouble) {
				isDontPause = false;
				if (callback != null) {
					callback (isDouble);
				}
			});
		} else if (callback != null) {
			callback (false);
		}
	}
	
	/// <summary>
	/// isBusy is cleared in the popup's close callback, which also refreshes the revive buttons so
	/// a no-ads purchase hides the advert marker.
	/// </summary>
	public void ShowNoADs() {
		if (!isBusy) {
			isBusy = true;
			if (noADsUI != null) {
				noADsUI.Show(() => {
					if (isInfinite) {
						CheckReviveADsUI();
					}
					isBusy = false;
				});
			}
		}
	}

	/// <summary>
	/// Sending the app to the background mid-play opens the pause screen, unless the game is over
	/// or the hidden choice popup is open.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		// game state pauseState == true;
		if (pauseStatus && !isDontPause) {
			if (type == TypeUI.GameUI) {
				if (isInfinite == false) {
					if (StageManager.Instance.isGameOver) {
						return;
					}
				} else {
					if (InfiniteManager.Instance.isGameOver) {
						return;
					}
				}
				ShowPause ();
			}
		}
	}
}
