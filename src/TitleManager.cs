/*
 * Runs a Unity game's title screen. It mirrors the coin total with an animated counter, switches
 * buttons and art per platform, and routes the Escape key to whichever popup is open. Awake
 * subscribes to static GameManager, Localization and Tapjoy events, and OnDestroy removes the same
 * handlers; Start then schedules ShowADs and calls InitUI. Each frame, Update checks a fixed
 * series of overlays (progress, tutorial, open-stage, review, free gold, level map, quests,
 * Everyplay, modal) and returns at the first one still blocking input. Tapjoy points become coins
 * in four steps: the balance is fetched, all of it is spent, the spent amount is parked in
 * PlayerPrefs, and it is granted from a modal button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// タイトルの処理を行う
/// </summary>
public class TitleManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it keeps its value across scene loads; ShowNotice sets it to true.
	/// </summary>
	public static bool isNotice;
	/// <summary>
	/// Static flag set when the level map is shown and cleared by PlayInfinite; while it is true,
	/// InitUI reopens the map on the next title visit.
	/// </summary>
	public static bool isShowMap;
	public UnityEngine.UI.Text[] textCoins;
	public float countSpeed;
	public UnityEngine.UI.Button playButton;
	public UnityEngine.UI.Button saveButton;
	public UnityEngine.UI.Button loadButton;
	public UnityEngine.UI.Button freeButton;
	public Animator animatorButtons;
	public UnityEngine.UI.Image playButtonImage;
	public UnityEngine.UI.Image moreButton;
	public UnityEngine.UI.Image boardButton;
	public UnityEngine.UI.Image achieveButton;
	public UnityEngine.UI.Image LanguageImage;
	public Sprite playButtonSprite;
	public Sprite unlockButtonSprite;
	public Sprite[] moreSprites;
	public Sprite[] boardSprites;
	public Sprite[] achieveSprites;
	public GameObject[] copyImage;
	public GameObject[] creditText;
	public Selectable firstSelected;
	public GameObject[] selectObject;
	public PlatformObject[] platformObjects;
	public LocalizeImage[] localizeSprite;

	// ガチャのボタン
	public UnityEngine.UI.Button gachaButton;
	public GachaUI gachaUI;
	// 他のポップアップ
	public GameObject DogsPopup;
	public GameObject GachaPopup;
	public Animator SettingPopup;
	public Animator LocalizePopup;
	public Animator CreditPopup;
	public Animator BuyGoldPopup;
	// その他
	public GameObject SerialCodeUI;
	public QuestListUI questListUI;
	public CoinCollectUI freegoldUI;
	public StageLevelSelectUI levelUI;
	public TutorialUI tutorialUI;
	public TimeRefreshUI timeRefreshUI;
	public OpenStageUI openStageUI;
	public EveryplayMenuUI everyplayUI;
	public ModalPanelDetails ReviewDetail;
	public ModalPanelDetails SaveDetail;
	public ModalPanelDetails QuitDetail;
	public ModalPanelDetails TapjoyDetail;
	public GameObject TestButton;
	/// <summary>
	/// Coin threshold for the gacha button: with the default of 100, a total of 99 disables the
	/// button and 100 enables it.
	/// </summary>
	public int gachaPay = 100;
	/// <summary>
	/// Static, so only the first ShowADs call in the process skips the interstitial and later title
	/// visits can show one.
	/// </summary>
	public static bool isFirst = true;
	public float ShowAdsDelay = 1.5f;
	public bool useTapjoy = true;
	/// <summary>
	/// Stage last reported by ChangeStage; it stays -1 until the first callback, and PlayGame
	/// passes it to GameManager.OpenStage.
	/// </summary>
	private int selectedStage = -1;
	/// <summary>
	/// 0 on iPhone and 1 on every other platform; used directly as an index into the per-platform
	/// sprite and object arrays.
	/// </summary>
	private int platformFlag;
	/// <summary>
	/// coinValue is the total the counter last finished on; afterCoin is the number currently on
	/// screen, which lags behind during a count.
	/// </summary>
	private int coinValue;
	private int afterCoin;
	/// <summary>
	/// Balance from the last currency response; the spend response reads it as the number of points
	/// just spent.
	/// </summary>
	private int tapjoyCoin;
	/// <summary>
	/// True while CoinCounter is running, so ChangeCoin stops that run before starting a new one.
	/// </summary>
	private bool isCoinCount;
	/// <summary>
	/// Set when the quit dialog is scheduled and cleared by its close callback, so repeated Escape
	/// presses don't queue more dialogs.
	/// </summary>
	private bool isQuitGame;
	/// <summary>
	/// Whether the stage chosen by ChangeStage is open; PlayGame uses it to decide whether the
	/// stage must be opened first.
	/// </summary>
	private bool isOpenStage;
	private bool isPopup;
    private bool isReview;
    private bool isTutorial;
	/// <summary>
	/// The popup currently on top; Escape in Update closes exactly this one.
	/// </summary>
	public enum OpenUI {
		None,
		Dogs,
		Gacha,
		Setting,
		Setting_Local,
		Setting_Credit,
		Buy_gold
	}
	private OpenUI openUI;

	private TapjoyUnity.TJPlacement placementOffer;
	private TapjoyUnity.TJPlacement placementNotice;

	/// <summary>
	/// Every subscription to a static event here is undone in OnDestroy; a handler left on a static
	/// event would still be invoked on this object after it is destroyed.
	/// </summary>
	void Awake ()
	{
		GameManager.ChangeStageCallback += ChangeStage;
		GameManager.AddCoinCallback += ChangeCoin;
		GameManager.SpendCoinCallback += ChangeCoin;

		// 多言語の更新
		if (Localization.Instance != null) {
			Localization.Instance.localizingAction += LanguageUpdate;
		}

		// Placements exist only when useTapjoy is on, which is why ShowFreeGold and ShowNotice
		// check the same flag before using them. The balance request at the end starts the
		// point-to-coin conversion in HandleOnGetCurrencyBalanceResponse.
		if (useTapjoy) {
			// Tapjoy
			// Create view placement for main scene
			this.placementOffer = TapjoyUnity.TJPlacement.CreatePlacement ("Main Menu");
			this.placementNotice = TapjoyUnity.TJPlacement.CreatePlacement ("Notice");

			// Assign placement delegates to set how your app will respond to TJPlacement.RequestContent
			TapjoyUnity.TJPlacement.OnRequestSuccess += TapjoyHandleOnRequestSuccess;
            TapjoyUnity.TJPlacement.OnRequestFailure += TapjoyHandleOnRequestFailure;
			TapjoyUnity.TJPlacement.OnContentDismiss += TapjoyHandleOnContentDismiss;
			
			// Assign connect notification delegates 
			TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleOnGetCurrencyBalanceResponse;
			TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += HandleOnSpendCurrencyResponse;
			TapjoyUnity.Tapjoy.OnViewDidClose += HandleOnViewClose;

			// 所持スコアの確認
			TapjoyUnity.Tapjoy.GetCurrencyBalance ();
		}
	}

	void OnDestroy ()
	{
		GameManager.ChangeStageCallback -= ChangeStage;
		GameManager.AddCoinCallback -= ChangeCoin;
		GameManager.SpendCoinCallback -= ChangeCoin;

		if (Localization.Instance != null) {
			Localization.Instance.localizingAction -= LanguageUpdate;
		}

		if (useTapjoy) {
			// Remove placement delegates 
			TapjoyUnity.TJPlacement.OnRequestSuccess -= TapjoyHandleOnRequestSuccess;
            TapjoyUnity.TJPlacement.OnRequestFailure -= TapjoyHandleOnRequestFailure;
            TapjoyUnity.TJPlacement.OnContentDismiss -= TapjoyHandleOnContentDismiss;

			// Remove connect notification delegates 
			TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -= HandleOnGetCurrencyBalanceResponse;
			TapjoyUnity.Tapjoy.OnSpendCurrencyResponse -= HandleOnSpendCurrencyResponse;
			TapjoyUnity.Tapjoy.OnViewDidClose -= HandleOnViewClose;
		}
	}

	/// <summary>
	/// ShowADs runs after ShowAdsDelay seconds; any menu action that cancels it within that window
	/// prevents the ad.
	/// </summary>
	void Start ()
	{
		if (TestButton != null) {
			TestButton.SetActive (GameManager.Instance.isTest);
		}

		//広告の表示
		Invoke ("ShowADs", ShowAdsDelay);

		// TV対応
		if (GameManager.Instance.isTV) {
			// On TV, focus goes to firstSelected so the title can be driven without touch.
			InitSelect ();
		}

		InitUI ();
	}

	/// <summary>
	/// 広告の表示
	/// </summary>
	void ShowADs ()
	{
		// TV builds never show interstitials, and isFirst stays unchanged on this path.
		if (GameManager.Instance.isTV) {
			return;
		}

		if (GameManager.Instance.IsNoADs == false) {
			if (isFirst == false) {
				GameManager.PauseSound ();
				// Sound is paused for the ad and resumed in the completion callback whatever its
				// result.
				GameManager.Instance.ShowInterstitialAD (delegate(bool result) {
					GameManager.ResumeSound ();
				});
			}
		}

		// Cleared even when ads are disabled, so the skip only ever applies to the very first
		// call.
		isFirst = false;
	}

	/// <summary>
	/// Hides the select markers first; SetSelect turns them back on only when a firstSelected
	/// control exists, so without one they stay hidden.
	/// </summary>
	void InitSelect ()
	{
		if (selectObject != null) {
			for (int i = 0; i < selectObject.Length; i++) {
				if (selectObject [i] != null) {
					selectObject [i].SetActive (false);
				}
			}	
		}

		SetSelect ();
	}

	void SetSelect ()
	{
		if (firstSelected != null) {
			firstSelected.Select ();

			if (selectObject != null) {
				for (int i = 0; i < selectObject.Length; i++) {
					if (selectObject [i] != null) {
						selectObject [i].SetActive (true);
					}
				}	
			}
		}
	}

	//広告の取消
	public void CancelADs ()
	{
		// Stops a pending ShowADs call; it has no effect once the ad has already run.
		CancelInvoke ("ShowADs");
	}

	void Update ()
	{
		// While GameManager reports progress, no overlay or key is processed.
		if (GameManager.Instance != null && GameManager.Instance.IsProgress == true) {
			return;
		}
        
        // チュートリアル
        if (tutorialUI != null) {
            // isTutorial is set by InitUI from PlayerPrefs and cleared only by the tutorial's
            // close callback.
            if (isTutorial == true) {
                return;
            }
            
            if (tutorialUI.IsEnable) {
                return;
            }
        }

		// 開放ステージ
		if (openStageUI != null) {
			// The GameManager flag is cleared right after the popup is shown, so each flag opens
			// the open-stage popup once.
			if (GameManager.Instance.isOpenStage == true) {
				openStageUI.Show (0, null);
				GameManager.Instance.isOpenStage = false;
			}

			if (openStageUI.IsEnable == true) {
				return;
			}
		}

        // 評価
        if (isReview == true){
			// Handles a review prompt deferred by InitUI. It opens only while no modal is in view,
			// and Update returns every frame until one of the three buttons clears isReview. The
			// buttons make the same choices as in InitUI and also clear the flag.
			ModalPanel modalPanel = ModalPanel.Instance ();
			if (modalPanel != null && modalPanel.isModalView == false) {
				ReviewDetail.button1Details.action = delegate() {
					Rate ();
					GameManager.Instance.SetReviewState(false);
                    isReview = false;
				};

				ReviewDetail.button2Details.action = delegate() {
					GameManager.Instance.SetReviewState(true);
                    isReview = false;
				};

				ReviewDetail.button3Details.action = delegate() {
					GameManager.Instance.SetReviewState(false);
                    isReview = false;
				};

				modalPanel.NewChoice (ReviewDetail, null, null, 1);
			}
			
            return;
        }
        
        // フリーゴールド
        if (timeRefreshUI != null) {            
            // An open refresh dialog blocks the rest of Update. Otherwise the dialog opens when
            // GameManager sets both free-gold flags; it gets a random stage index, and its
            // callback updates that hidden stage before refreshing quests.
            if (timeRefreshUI.IsEnable) {
                return;
            }
            else if (GameManager.Instance.isGetFreeGold && GameManager.Instance.isTimeRefresh) {
				int rndStage = GameManager.Instance.RandomStageIndex ();
				// 広告の非表示
				CancelADs ();
                timeRefreshUI.Show (rndStage, delegate(bool isChange) {
					GameManager.Instance.UpdateHiddenStage (rndStage, isChange);
					QuestManager.Instance.UpdateQuest ();
				});
            }
        }
		// ここまで

		// ステージマップ
		if (levelUI != null) {
			if (levelUI.IsEnable) {
				return;
			}
		}
		// クエスト
		if (questListUI != null) {
			if ( questListUI.IsOpen) {
				return;
			}
		}
		// Everyplay
		if (everyplayUI != null) {
			if (everyplayUI.IsEnable) {
				return;
			}
		}

		// While a quit is pending, the modal check is skipped; Escape with no popup open still
		// returns below.
		if (isQuitGame == false) {
			// モーダルビューの表示中はキーを受け付けない
			if (ModalPanel.Instance ().isModalView == true) {
				return;
			}
		}

        // 戻るボタン(iPhoneは「Home」androidは「escape」で設定されている)
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// With no popup open, Escape schedules the quit dialog after 0.1 s, unless the
			// free-gold UI is showing, a quit is already pending, or this is a TV build.
			if (openUI == OpenUI.None) {
				if (freegoldUI != null && freegoldUI.gameObject.activeSelf == true) {
					return;
				}
				
				if (isQuitGame == true) {
					return;
				}

				if (GameManager.Instance.isTV == false) {
					Invoke ("ShowQuit", 0.1f);
					isQuitGame = true;
				}
			} else if (openUI == OpenUI.Dogs) {
				HideDogs ();
			} else if (openUI == OpenUI.Gacha) {
				HideGacha ();
			} else if (openUI == OpenUI.Setting) {
				HideSetting ();
			} else if (openUI == OpenUI.Setting_Local) {
				HideLocalize ();
			} else if (openUI == OpenUI.Setting_Credit) {
				HideCredit ();
			} else if (openUI == OpenUI.Buy_gold) {
				HideBuyGold ();
			}
		}
	}

	/// <summary>
	/// UIの初期化
	/// </summary>
	void InitUI ()
	{
		// afterCoin starts equal to coinValue, so the ChangeCoin call has nothing to animate and
		// just writes the total into the texts.
		coinValue = GameManager.Instance.GetCoin ();
		afterCoin = coinValue;
		ChangeCoin (coinValue);

		// ガチャボタンの表示
		if (gachaButton != null) {
			Animator animator = gachaButton.GetComponent<Animator>();
			
			if (coinValue >= gachaPay) {
				gachaButton.interactable = true;

				if (animator != null) {
					animator.Play ("btn_color");
				}
			} else {
				gachaButton.interactable = false;

				if (animator != null) {
					animator.Play ("idle");
				}
			}
		}

		// プラットホームに合わせてUIを切り替える(iOSはimpressum Androidはcopyright)
		// iOSの場合は「保存」と「読み込み」のボタンを非表示にする
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// Save and load are hidden on iPhone and shown on every other platform.
			platformFlag = 0;
			if (saveButton !=null ) {
				saveButton.gameObject.SetActive (false);
			}
			
			if (loadButton != null) {
				loadButton.gameObject.SetActive (false);
			}
		} else {
			platformFlag = 1;
			if (saveButton !=null ) {
				saveButton.gameObject.SetActive (true);
			}
			
			if (loadButton != null) {
				loadButton.gameObject.SetActive (true);
			}
		}

		// Each entry's target is shown or hidden by its iOS or Android flag, chosen by
		// platformFlag.
		if (platformObjects != null) {
			for (int i=0; i<platformObjects.Length; i++) {
				if (platformObjects [i].target != null) {
					if (platformFlag == 0) {
						platformObjects [i].target.SetActive (platformObjects [i].iOS);
					} else if (platformFlag == 1) {
						platformObjects [i].target.SetActive (platformObjects [i].Android);
					}
				}
			} // for
		}

		// ボタンの表示
		// 各プラットフォームで切り替えボタンの表示切り替え
		if (boardButton != null && boardSprites != null && boardSprites.Length > platformFlag) {
			boardButton.sprite = boardSprites [platformFlag];
		}

		if (achieveButton != null && achieveSprites != null && achieveSprites.Length > platformFlag) {
			achieveButton.sprite = achieveSprites [platformFlag];
		}

		if (moreButton != null && moreSprites != null && moreSprites.Length > platformFlag) {
			moreButton.sprite = moreSprites [platformFlag];
		}

		// 各プラットフォームによるスプライトやテキストの表示切り替え
		if (copyImage != null) {
			// Only the element whose index equals platformFlag stays active, e.g. index 1 on any
			// non-iPhone platform.
			for(int i=0; i<copyImage.Length; i++) {
				if (i == platformFlag) {
					copyImage [i].SetActive (true);
				} else {
					copyImage [i].SetActive (false);
				}
			}
		}

		if (creditText != null) {
			for(int i=0; i<creditText.Length; i++) {
				if (i == platformFlag) {
					creditText [i].SetActive (true);
				} else {
					creditText [i].SetActive (false);
				}
			}
		}

		if (freeButton != null) {
			freeButton.gameObject.SetActive (useTapjoy);
		}

		// シリアルコードのUI
		if (SerialCodeUI != null) {
			SerialCodeUI.SetActive(GameManager.Instance.IsSerialCode);
		}

		// 多言語化
		LanguageUpdate ();

		// チュートリアル
		if (tutorialUI != null) {
			// A missing key reads as the default "FALSE", so the tutorial shows on first launch.
			isTutorial = (PlayerPrefs.GetString ("IsTutorial", "FALSE") == "FALSE");
			if (isTutorial == true) {
				ShowTutorial ();
			}
		}
        
		// 評価
        if (GameManager.Instance.IsAvailableReview() == false) {
			// When no review is due, the title returns to the level map if it was open before, but
			// not while an open-stage, free-gold or refresh event is pending.
			if (isShowMap && GameManager.Instance.isOpenStage == false && GameManager.Instance.isGetFreeGold == false && GameManager.Instance.isTimeRefresh == false) {
				ShowSelectLevel ();
			}
        } else {
            // When a review is due and no such event is pending, the prompt opens now. Otherwise
            // isReview defers it to Update, which handles the open-stage popup before the prompt
            // and the free-gold check after it.
            if (GameManager.Instance.isOpenStage == false && GameManager.Instance.isGetFreeGold == false && GameManager.Instance.isTimeRefresh == false) {
				ModalPanel modalPanel = ModalPanel.Instance ();
				if (modalPanel != null) {
					ReviewDetail.button1Details.action = delegate() {
						Rate ();
						GameManager.Instance.SetReviewState(false);
					};
					
					ReviewDetail.button2Details.action = delegate() {
						GameManager.Instance.SetReviewState(true);
                    };
					
					ReviewDetail.button3Details.action = delegate() {
						GameManager.Instance.SetReviewState(false);
					};
					
					modalPanel.NewChoice (ReviewDetail, null, null, 1);
				}
            } else {
                isReview = true;
            }
        }
	}

	/// <summary>
	/// 多言語の更新
	/// </summary>
	void LanguageUpdate ()
	{
		if (LanguageImage != null) {			
			// Uses the sprite of the first entry whose code matches the selected language; with no
			// match, the current sprite stays.
			string currentLanguageCode = Localization.Instance.GetSelectLanguage ();

			if (localizeSprite != null) {
				for (int i=0; i<localizeSprite.Length; i++) {
					if (localizeSprite [i].languageCode == currentLanguageCode) {
						LanguageImage.sprite = localizeSprite [i].sprite;
						break;
					}
				} // for
			}
		}
	}

	/// <summary>
	/// メニュー操作
	/// </summary>
	public void JumpKey ()
	{
		StageManager.Instance.JumpKey ();
	}

	public void JumpKeyUp ()
	{
		StageManager.Instance.JumpKeyUp ();
	}

	/// <summary>
	/// ゲーム開始処理
	/// </summary>
	public void PlayGame ()
	{
		CancelInvoke ("ShowADs");

		// An open stage goes straight to the map; otherwise the stage is first opened through
		// GameManager, and the map is shown from its callback.
		if (isOpenStage == true) {
			ShowSelectLevel ();
		} else {
			GameManager.Instance.OpenStage (selectedStage, delegate() {
				ShowSelectLevel ();
			});
		}
	}

	public void PlayInfinite ()
	{
		CancelInvoke ("ShowADs");
		// Cleared so the next title visit doesn't reopen the level map.
		isShowMap = false;
		GameManager.Instance.InfiniteGame ();
	}

	public void ShowSelectLevel ()
	{
		// Without a level UI, the game starts directly.
		if (levelUI != null) {
			isShowMap = true;
			levelUI.Show (GameManager.Instance.GetStageIndex (), null);
		} else {
			GameManager.Instance.PlayGame ();
		}
	}

	/// <summary>
	/// アプリの終了確認の表示
	/// </summary>
	public void ShowQuit ()
	{
		if (QuitUI.Instance != null) {
			// Without a QuitUI instance, the flag is cleared at once so Escape can trigger a quit
			// again.
			CancelInvoke ("ShowADs");
			QuitUI.Instance.Show (delegate() {
				isQuitGame = false;
			});
		} else {
			isQuitGame = false;
		}
	}

	/// <summary>
	/// フリーチケット加算処理
	/// </summary>
	public void ShowFreeGold ()
	{
		CancelInvoke ("ShowADs");

		// A progress overlay covers the request; the success and failure handlers hide it.
		if (useTapjoy == true) {
			// アプリ内課金の表示
			placementOffer.RequestContent ();
			GameManager.Instance.ShowProgress (15f, delegate() {
			});
		}
	}

	public void ShowNotice ()
	{
        // In the editor no request is made, but isNotice is still set.
        if (Application.isEditor == false) {
		    if (useTapjoy == true) {
			    // アプリ内課金の表示
			    placementNotice.RequestContent ();
			    GameManager.Instance.ShowProgress (10f, delegate() {
			    });
		    }
        }

		// 通知の終了
		isNotice = true;
	}

	/// <summary>
	/// リーダーボードの表示
	/// </summary>
	public void ShowLeaderboard ()
	{
		CancelInvoke ("ShowADs");
		GameManager.Instance.ShowLeaderboard ();
	}

	/// <summary>
	/// 実績の表示
	/// </summary>
	public void ShowAchievement ()
	{
		CancelInvoke ("ShowADs");
		GameManager.Instance.ShowAchievement ();
	}

	/// <summary>
	/// セーブ情報を保存する選択
	/// </summary>
	public void ShowSaveSelect ()
	{
		ModalPanel modalPanel = ModalPanel.Instance ();
		if (modalPanel != null) {
			// The first button does nothing; only the second saves to the cloud under a fixed
			// name.
			SaveDetail.button1Details.action = delegate() {
			};

			SaveDetail.button2Details.action = delegate() {
				GameManager.Instance.SaveToCloud("follow_way_saved");
			};
			
			modalPanel.NewChoice (SaveDetail, null, null, 0);
		}
	}

	/// <summary>
	/// セーブ情報をロードする選択
	/// </summary>
	public void ShowLoadSelect ()
	{
		GameManager.Instance.LoadFromCloud ();
	}

	public void ShowFetch ()
	{
		GameManager.Instance.DoFetchAll (null);
	}
	
	/// <summary>
	/// 本体だけのデフォルトの状態にリセット
	/// </summary>
	public void RestoreAnimal ()
	{
		GameManager.Instance.RestoreAnimal ();
	}

	/// <summary>
	/// ボタンの表示
	/// </summary>
	public void ButtonOpen (bool value)
	{
		if (animatorButtons != null) {
			// Sets the Animator's "Open" bool, which opens or closes the button group.
			animatorButtons.SetBool ("Open", value);
		}
	}

	/// <summary>
	/// UIの表示
	/// </summary>
	public void ShowDogs ()
	{
		CancelInvoke ("ShowADs");

		if (DogsPopup != null) {
			DogsPopup.SetActive (true);
			SetPopupStatus (OpenUI.Dogs);
		}
	}

	public void HideDogs ()
	{
		if (DogsPopup != null) {
			DogsPopup.SetActive (false);
			SetPopupStatus (OpenUI.None);
		}
	}
	public void ShowGacha ()
	{
		CancelInvoke ("ShowADs");

		if (GachaPopup != null) {
			GachaPopup.SetActive (true);
			SetPopupStatus (OpenUI.Gacha);
		}
	}

	/// <summary>
	/// Closing is refused while gachaUI reports IsGacha; openUI stays Gacha, so a later Escape
	/// tries again.
	/// </summary>
	public void HideGacha ()
	{
		if (gachaUI != null) {
			if (gachaUI.IsGacha == true) {
				return;
			}

			gachaUI.CloseGacha ();
			SetPopupStatus (OpenUI.None);
		}
	}

	public void ShowSetting ()
	{
		CancelInvoke ("ShowADs");

		if (SettingPopup != null) {
			SettingPopup.Play ("pop_setting_open");
			SetPopupStatus (OpenUI.Setting);
		}
	}

	public void HideSetting ()
	{
		if (SettingPopup != null) {
			SettingPopup.Play ("pop_setting_close");
			SetPopupStatus (OpenUI.None);
		}
	}

	public void ShowLocalize ()
	{
		if (LocalizePopup != null) {
			LocalizePopup.Play ("pop_credit_open");
			SetPopupStatus (OpenUI.Setting_Local);
		}
	}
	
	/// <summary>
	/// Localize and credit popups sit above Setting, so closing them returns openUI to Setting
	/// rather than None.
	/// </summary>
	public void HideLocalize ()
	{
		if (LocalizePopup != null) {
			LocalizePopup.Play ("pop_credit_close");
			SetPopupStatus (OpenUI.Setting);
		}
	}

	public void ShowCredit ()
	{
		if (CreditPopup != null) {
			CreditPopup.Play ("pop_credit_open");
			SetPopupStatus (OpenUI.Setting_Credit);
		}
	}
	
	public void HideCredit ()
	{
		if (CreditPopup != null) {
			CreditPopup.Play ("pop_credit_close");
			SetPopupStatus (OpenUI.Setting);
		}
	}

	public void ShowBuyGold ()
	{
		CancelInvoke ("ShowADs");
		
		if (BuyGoldPopup != null) {
			BuyGoldPopup.Play ("pop_setting_open");
			SetPopupStatus (OpenUI.Buy_gold);
		}
	}
	
	public void HideBuyGold ()
	{
		if (BuyGoldPopup != null) {
			BuyGoldPopup.Play ("pop_setting_close");
			SetPopupStatus (OpenUI.None);
		}
	}

	public void ShowEveryplay ()
	{
		if (everyplayUI != null) {
			everyplayUI.Show (null);
		}
	}

	public void ShowTutorial ()
	{
		if (tutorialUI != null) {
			tutorialUI.Show (delegate() {
				isTutorial = false;
			});
		}
	}

	/// <summary>
	/// 現在表示しているポップアップの情報
	/// </summary>
	public void SetPopupStatus (OpenUI status)
	{
		openUI = status;
	}

	/// <summary>
	/// アプリ評価
	/// </summary>
	public void Rate ()
	{
		// Flag 0 (iPhone) opens the store page, with the link form chosen by the iOS major
		// version; every other platform opens its own store page. RateReward runs one second
		// later.
		if (platformFlag == 0) {
			// iOS
			var appID = "APP_STORE_ID";
			
			if (GalberioLibs.Util.iOSVersion >= 7) {
				// iOS7.0以降はこちらのURLで
				Application.OpenURL (string.Format ("itms-apps://itunes.apple.com/app/id{0}", appID));
			} else {
				// それ以前はこちらのURLで
				Application.OpenURL (string.Format ("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id={0}", appID));
			}
		} else {
			// Android
			Application.OpenURL ("market://details?id=com.miveno.cliffyjump");
		}

		// 評価報酬を付与
		Invoke ("RateReward", 1f);
	}

	/// <summary>
	/// 評価報酬を付与
	/// </summary>
	public void RateReward ()
	{
		if (GameManager.Instance != null) {
			// Grants a fixed 500 coins; without a GameManager instance, nothing is granted.
			GameManager.Instance.AddCoin (500);
		}
	}

	/// <summary>
	/// アプリ紹介ページ表示
	/// </summary>
	public void CompanyAPPs ()
	{
		Application.OpenURL ("http://moreapps.example/ad/cliffyjump?lang=ja");
	}

	/// <summary>
	/// イベントコールバック
	/// </summary>		
	private void ChangeStage (int stage)
	{
		UnityEngine.Debug.Log ("Stage : " + stage);

		// Stage state is tracked only when a play button exists.
		if (playButton != null) {
			StageData stageData = GameManager.Instance.GetStageData (stage);
			selectedStage = stage;
			if (stageData != null) {
				isOpenStage = stageData.isOpen ();
				// The play button is enabled when the previous stage is cleared; its sprite is the
				// play sprite if this stage is open and the unlock sprite if not. For a stage with
				// no previous data, the button follows the stage's own open state.
				StageData beforeStageData = GameManager.Instance.GetStageData (stage - 1);
				if (beforeStageData != null) {
					if (beforeStageData.isClear ()) {
						if (stageData.isOpen ()) {
							if (playButtonImage != null) {
								playButtonImage.sprite = playButtonSprite;
							}
						} else {
							if (playButtonImage != null) {
								playButtonImage.sprite = unlockButtonSprite;
							}
						}
					}
					playButton.interactable = beforeStageData.isClear ();
				} else {
					if (stageData.isOpen () && playButtonImage != null) {
						playButtonImage.sprite = playButtonSprite;
					}
					playButton.interactable = stageData.isOpen ();
				}
			} else {
				// An unknown stage index counts as not open, so PlayGame would try to open it.
				isOpenStage = false;
			}
		}
	}

	private void ChangeCoin (int value)
	{
		// Treats value as the total to display; the gacha button is enabled at or above gachaPay.
		if (gachaButton != null) {
			Animator animator = gachaButton.GetComponent<Animator>();

			if (value >= gachaPay) {
				gachaButton.interactable = true;

				if (animator != null) {
					animator.Play ("btn_color");
				}
			} else {
				gachaButton.interactable = false;
				
				if (animator != null) {
					animator.Play ("idle");
				}
			}
		}

		// 値が0以上の場合はコインのカウントを行う
		if (value >= 0) {
			// StopCoroutine with a name stops only coroutines started by that same name, so the
			// string form of StartCoroutine below must stay.
			if (isCoinCount) {
				StopCoroutine ("CoinCounter");
			}
			StartCoroutine ("CoinCounter", value);
		} else if (textCoins != null) {
			for (int i=0; i<textCoins.Length; i++) {
				textCoins [i].text = "0";
			}
		}
	}

	private System.Collections.IEnumerator CoinCounter (int value)
	{
		// If value already equals coinValue, no count runs and the final write shows coinValue.
		// Otherwise the count starts from afterCoin, the number on screen, so an interrupted count
		// continues from where it stopped.
		if (coinValue != value) {
			isCoinCount = true;
			// カウントアップする前の値
			int before = afterCoin;

			// timerが1になるまで(duration秒)待つ
			float duration = Mathf.Abs ((before - value) / (100f * countSpeed));
			float timer = 0f;
			while (timer < 1f) {
				timer = Mathf.Min (1f, timer + Time.deltaTime / duration);
				afterCoin = (int)Mathf.Lerp (before, value, timer);
				if (textCoins != null) {
					if (textCoins != null) {
						for (int i=0; i<textCoins.Length; i++) {
							textCoins [i].text = afterCoin.ToString ();
						}
					}
				}

				yield return new WaitForEndOfFrame ();
			}

			// coinValue changes only when a count finishes; a stopped run leaves it at the
			// previous target.
			coinValue = value;
		}

		// 値の表示
		if (textCoins != null) {
			if (textCoins != null) {
				for (int i=0; i<textCoins.Length; i++) {
					textCoins [i].text = coinValue.ToString ();
				}
			}
		}

		// Waits one frame before clearing isCoinCount.
		yield return null;

		isCoinCount = false;		
	}
	

	/// <summary>
	/// Tapjoy
	/// </summary>
	private void HandleOnViewClose (int viewType)
	{
		// Only view type 1 resumes sound and fetches the balance again.
		if (viewType == 1) {
			// 所持スコアの確認
			GameManager.ResumeSound ();
			TapjoyUnity.Tapjoy.GetCurrencyBalance ();
		}
	}

	private void TapjoyHandleOnRequestFailure (TapjoyUnity.TJPlacement placement, string error)
	{
		UnityEngine.Debug.Log (error);
		// When the offer placement fails but Tapjoy is connected, ShowOffers is used instead;
		// either way, the progress overlay is hidden.
		if (placement == placementOffer && TapjoyUnity.Tapjoy.IsConnected == true) {
			GameManager.PauseSound ();
			TapjoyUnity.Tapjoy.ShowOffers ();
		}

		GameManager.Instance.HideProgress ();
	}

	private void TapjoyHandleOnRequestSuccess (TapjoyUnity.TJPlacement placement)
	{
		// Content is shown for any successful placement, but sound is paused only for the offer
		// placement, matching the resume in the dismiss handler.
		placement.ShowContent ();
		if (placement == placementOffer) {
			GameManager.PauseSound ();
		}
		GameManager.Instance.HideProgress ();
	}

	private void TapjoyHandleOnContentDismiss (TapjoyUnity.TJPlacement placement)
	{
		// After an offer closes, the balance is fetched again so newly earned points get
		// converted.
		if (placement == placementOffer) {
			// 所持スコアの確認
			GameManager.ResumeSound ();
			TapjoyUnity.Tapjoy.GetCurrencyBalance ();
		}
	}
	
	private void HandleOnGetCurrencyBalanceResponse (string currencyName, int balance)
	{		
		// 持ちポイントを消費(TapjoyYCで設定した値分減らす。1 = 1ポイント)
		
		// 計算上の持ちポイントを確認
		UnityEngine.Debug.Log ("Get Currency -> " + currencyName + ", Balance : " + balance);
		tapjoyCoin = balance;
		
		// A positive balance is spent in full, and HandleOnSpendCurrencyResponse grants it. With
		// nothing to spend, points saved under "TapjoyGold" by an earlier spend that was never
		// granted are offered again.
		if (tapjoyCoin > 0) {
			// ポイントを消化して情報の更新を行う
			TapjoyUnity.Tapjoy.SpendCurrency (tapjoyCoin);
		} else {
			// ポイントの消化が行えない時の対策
			tapjoyCoin = PlayerPrefs.GetInt ("TapjoyGold", 0);
			if (tapjoyCoin > 0) {
				// コインに変換処理
				// Kept here: another response may change tapjoyCoin before the press.
				int pendingCoin = tapjoyCoin;
				ModalPanel modalPanel = ModalPanel.Instance();
				if (modalPanel != null) {
					TapjoyDetail.button1Details.action = delegate () {
						GameManager.Instance.AddCoin (pendingCoin);
						
						PlayerPrefs.SetInt ("TapjoyGold", 0);
						PlayerPrefs.Save ();
					};
					
					// The amount is the modal's only argument; PlayerPrefs is cleared only when
					// the button is pressed.
					modalPanel.NewChoice (TapjoyDetail, null, new object[] { tapjoyCoin}, 0);
				} else {
					// Without a modal panel, coins are granted and the saved amount cleared at
					// once.
					GameManager.Instance.AddCoin (tapjoyCoin);
				
					// 消化したタイミングでTapjoyGoldを0にする
					PlayerPrefs.SetInt ("TapjoyGold", 0);
					PlayerPrefs.Save ();
				}
			}
		}
	}
	
	private void HandleOnSpendCurrencyResponse (string currencyName, int balance)
	{
		UnityEngine.Debug.Log ("Spend Currency -> " + currencyName + ", Balance : " + balance);
		// Captured before the modal opens because tapjoyCoin is overwritten with the new balance
		// at the end of this method, and the button action runs later. Granting from tapjoyCoin
		// inside the delegate would pay the remaining balance instead. Points still pending under
		// "TapjoyGold" are added, so they are not lost.
		int spendCoin = tapjoyCoin + PlayerPrefs.GetInt ("TapjoyGold", 0);

		// 使用した分のコインを保存しておく
		PlayerPrefs.SetInt ("TapjoyGold", spendCoin);
		// Saved before the modal opens, so the amount survives if the app closes before the button
		// is pressed; a later zero-balance response offers it again.
		PlayerPrefs.Save ();

		ModalPanel modalPanel = ModalPanel.Instance();
		if (modalPanel != null) {
			TapjoyDetail.button1Details.action = delegate () {
				GameManager.Instance.AddCoin (spendCoin);
				
				PlayerPrefs.SetInt ("TapjoyGold", 0);
				PlayerPrefs.Save ();
			};
			
			modalPanel.NewChoice (TapjoyDetail, null, new object[] {spendCoin}, 0);
		} else {
			GameManager.Instance.AddCoin (spendCoin);

			// 消化したタイミングでTapjoyGoldを0にする
			PlayerPrefs.SetInt ("TapjoyGold", 0);
			PlayerPrefs.Save ();
		}
		// Stored last, because spendCoin above had to be taken from the value set by the balance
		// response.
		tapjoyCoin = balance;
	}

	private void QuitGame ()
	{
		Application.Quit ();
	}

	public void ShowTest ()
	{
		GameManager.Instance.ShowTest ();
	}
	
	public void StageReset ()
	{
		GameManager.Instance.ResetStage ();
	}
	
	public void StageAllClear ()
	{
		GameManager.Instance.ClearALL ();
	}
}
