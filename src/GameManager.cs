/*
 * Keeps one persistent GameManager that holds the player's progress and relays every change to
 * storage, to the UI and to the social and store services. Awake keeps the first instance and
 * loads coins, the current stage and pet, the hidden stage and the stage and pet data from
 * PlayerPrefs; the coin, hidden-stage and best infinite values are also kept in MD5Value. Start
 * sets up the Play Games client on Android and signs in. A later call to Init runs StartInit,
 * which registers the store SKUs, restores stage progress from achievements once, and then opens
 * the title scene. Gameplay and UI code call the public methods, which save each change and raise
 * the matching static callback, if one is set, so listeners can refresh.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

using GalberioLibs;

using Nex8Tracking;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The signatures of the static callbacks below. Other code assigns them, and this class
    /// invokes each one only after checking it is not null.
    /// </summary>
    public delegate void CallbackReturnBool(bool flag);

    public delegate void CallbackReturnInt(int value);

    public delegate void CallbackReturnIntBool(int value, bool flag);

    public delegate void CallbackReturnVoid();

    /// <summary>
    /// Passed to Tracker.Instance.Initialize in InitDetail before the app-opened event is sent.
    /// </summary>
    private const string nex8sdk = "YOUR_NEX8_SDK_KEY";
    /// <summary>
    /// Compared with the first field of the "IsReview" pref, so a review prompt can be offered
    /// again after the version changes.
    /// </summary>
    public int versionCode;
    /// <summary>
    /// The position in this list is the stage index used by currentStage; achievements,
    /// OpenStageCallback and ChangeStage use that index plus one.
    /// </summary>
    public List<StageData> stageData;
    public List<AnimalData> animalData;
    public List<BuyGoldData> goldData;
    public Sprite iconGold;
    /// <summary>
    /// UpdateShowADCount sets showAD to playCount plus a random count between this and
    /// ShowMaxCountAD, both included.
    /// </summary>
    public int ShowMinCountAD = 1;
    public int ShowMaxCountAD = 20;
    /// <summary>
    /// UpdateFreeGift adds this many minutes to the next gift time and also uses it times 60 as the
    /// notification delay in seconds: 360 gives 21600 seconds.
    /// </summary>
    public int freeInterval = 360;   //360분
    /// <summary>
    /// The title and content are localization keys. They go through Localization.Instance.Get
    /// before the notification is sent.
    /// </summary>
    public string notifyTitle = "Free Coins";
    public string notifyContent = "Free gift time!!";

    /// <summary>
    /// The scene names used by MoveTitle, PlayGame and InfiniteGame, through sceneManager or the
    /// LoadLevel coroutine.
    /// </summary>
    public string TitleSceneName = "Title";
    public string GameSceneName = "Game";
    public string InfiniteSceneName = "Infinite";

    /// <summary>
    /// Registered as a non-consumable in StartInit. In RestoreAnimalResult a restored SKU counts as
    /// this product when it contains this SKU as a substring.
    /// </summary>
    public GalberioLibs.SKU NoADsSKU;

    /// <summary>
    /// If it is left unassigned in the inspector, InitDetail creates it on a new GameObject, and
    /// StartInit parents it under this object so it survives scene loads with the manager.
    /// </summary>
    public GalberioLibs.IAP iapManager;
    /// <summary>
    /// When this is null, scene changes fall back to the LoadLevel coroutine.
    /// </summary>
    public MoveScene sceneManager;
    /// <summary>
    /// The progress overlay and test log. Every call that goes through it does nothing when it is
    /// null.
    /// </summary>
    public GameManagerUI specialUI;
    public RemoteVisibleChecker serialCodeVisible;

    /// <summary>
    /// When set, StartInit skips the stage restore, ChangeAnimal accepts any index without checking
    /// ownership, and ShowTest and HideTest take effect.
    /// </summary>
    public bool isTest = false;

	/// <summary>
	/// Within this class it is only read, by the obsolete GetLevelIndex.
	/// </summary>
	public int currentLevel;
	
	/// <summary>
	/// -1 means no pending value. SetStage stores an index here and the PrevStage getter hands it
	/// out once.
	/// </summary>
	private int prevStage = -1;
	/// <summary>
	/// A zero-based index into stageData. It is persisted as "Current Stage".
	/// </summary>
	private int currentStage;
	private int currentAnimal;
	private int playCount;
	private int showAD;
	private int bestInfinite;
	/// <summary>
	/// Set to the stage index on each SetStageData call, then read by CheckReviewState,
	/// IsAvailableReview and SetReviewState.
	/// </summary>
	private int reviewStage;
        
	/// <summary>
	/// A DateTime written with ToString and read back with DateTime.Parse, so both steps use the
	/// current culture format.
	/// </summary>
	private string freeCoinTime = string.Empty;
	/// <summary>
	/// True while the LoadLevel coroutine is loading. PlayGame, MoveTitle and ReloadScene return
	/// early while it is set.
	/// </summary>
	private bool isLoadLevel;
        
    /// <summary>
    /// Built by splitting the comma-separated "UsedCoupon" pref. CheckCoupon rebuilds it from the
    /// pref on each call.
    /// </summary>
    private string[] usedCoupon;
    /// <summary>
    /// Set from whether the "RestoreStage" pref exists. While it is false, a successful sign-in
    /// from the leaderboard or achievement buttons starts RestoreStage.
    /// </summary>
    private bool isRestoreStage = false;
    /// <summary>
    /// The number of consume answers still outstanding. It is counted down by RestoreGoldDone.
    /// </summary>
    private int restoreConsumeCount = 0;
    private bool isNoADs = false;
    private bool isNoPush = false;
    private AudioSource audioSource;

    /// <summary>
    /// Set by SaveToCloud (true) and LoadFromCloud (false) before the saved-game UI opens.
    /// SavedGameSelected and SavedGameOpened read it to choose between writing and reading.
    /// </summary>
    private bool mSaving;
    /// <summary>
    /// The cover image for cloud saves. It is captured on the first save and reused for later
    /// saves.
    /// </summary>
    private Texture2D mScreenImage;

    public static CallbackReturnInt ChangeStageCallback;
    public static CallbackReturnInt OpenStageCallback;
    public static CallbackReturnInt ChangeAnimalCallback;
    public static CallbackReturnInt AddCoinCallback;
    public static CallbackReturnInt SpendCoinCallback;
    public static CallbackReturnVoid ResetCallback;
    public static CallbackReturnVoid RestoreADsCallback;
    public static CallbackReturnBool ShadowCallback;
    public static CallbackReturnIntBool HiddenStageCallback;
    public static CallbackReturnIntBool StageSelectCallback;

    private bool isPauseGame = false;

    /// <summary>
    /// Set only by the first Awake. Later copies of the object destroy themselves.
    /// </summary>
    private static GameManager instance = null;
    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// UpdateFreeGift sets this to true and UpdateHiddenStage sets it to false.
    /// </summary>
    public bool isTimeRefresh
    {
        get;
        set;
    }

    /// <summary>
    /// Cleared by UpdateFreeGift when a new gift wait starts.
    /// </summary>
    public bool isGetFreeGold
    {
        get;
        set;
    }
	
	/// <summary>
	/// SetStage sets this to true when a stage is prepared for its popup.
	/// </summary>
	public bool isOpenStage
	{
		get;
		set;
	}
	
	/// <summary>
	/// Set in Awake before LoadData, which treats a TV device as having no ads.
	/// </summary>
	public bool isTV
	{
		get;
		set;
	}
	
	public bool isReview
	{
		get;
		set;
	}

    /// <summary>
    /// Returns false when there is no specialUI.
    /// </summary>
    public bool IsProgress
    {
        get
        {
            if (specialUI != null)
                return specialUI.IsProgress;
            return false;
        }
    }

    /// <summary>
    /// Returns false when no serialCodeVisible checker is assigned.
    /// </summary>
    public bool IsSerialCode
    {
        get
        {
            if (serialCodeVisible != null)
                return serialCodeVisible.Status;
            return false;
        }
    }

    /// <summary>
    /// InitDetail runs before isTV is set and LoadData runs after it, because LoadData reads isTV
    /// to decide isNoADs.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            InitDetail();
            isTV = Util.DetectAndroidTV();
            LoadData();
        }
        else if (instance != this)
        {
            // A duplicate from a reloaded scene is destroyed and returns before DontDestroyOnLoad,
            // so only the first object persists.
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Starts tracking and makes sure an IAP component exists before StartInit configures it.
    /// </summary>
    void InitDetail()
    {
        Tracker.Instance.Initialize(nex8sdk);
		Tracker.Instance.OpenedApp();
        if (iapManager == null)
        {
            iapManager = new GameObject("IAPManager").AddComponent<GalberioLibs.IAP>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Starts a tracking session that OnApplicationQuit ends.
        Tracker.Instance.StartSession();
        Debug.Log("Is TV : " + isTV);
        // Adds the music source here if PlaySound has not already created it.
        if (audioSource == null)
        {
            this.audioSource = gameObject.AddComponent<AudioSource>();
        }
        // Google Social Login
        if (Application.platform == RuntimePlatform.Android)
        {
            // Saved games must be enabled in this configuration for the cloud save and load
            // methods further down to work.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                // enables saving game progress.
                .EnableSavedGames()
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }

        // Sign-in is tried on every platform. The result is only logged.
        if (!Social.localUser.authenticated)
        {
            SocialAuthenticate((success) =>
            {
                Debug.Log("Social Login => " + success);
            });
        }
    }

    /// <summary>
    /// Starts StartInit by name, so it runs as a coroutine that can wait on RestoreStage.
    /// </summary>
    public void Init()
    {
        StartCoroutine("StartInit");
    }

    /// <summary>
    /// Shows progress, registers the store products, restores stage progress if needed, picks the
    /// next ad threshold, then opens the title scene.
    /// </summary>
    IEnumerator StartInit()
    {
        this.ShowProgress();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }

        this.ClearBadgeNumber();
        if (iapManager != null)
        {
            iapManager.transform.SetParent(this.transform, false);
            // SKU 값을 셋팅하기
            List<SKU> skus = new List<SKU>();
            List<string> nonConsume = new List<string>();
            // A pet's SKU is added only when it has an id for the running platform. On non-iOS
            // platforms the Google id is also listed as non-consumable; on iOS it is only added to
            // the SKU list.
            foreach(AnimalData animal in animalData)
            {
                if (animal.iapSKU != null)
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (string.IsNullOrEmpty(animal.iapSKU.apple) == false)
                        {
                            skus.Add(animal.iapSKU);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(animal.iapSKU.google) == false)
                        {
                            skus.Add(animal.iapSKU);
                            nonConsume.Add(animal.iapSKU.google);
                        }
                    }
                }
            }
            // Gold packs go only into the SKU list, so the IAP component treats them as
            // consumables.
            if (goldData != null)
            {
                foreach (BuyGoldData gold in goldData)
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (string.IsNullOrEmpty(gold.iapSKU.apple) == false)
                        {
                            skus.Add(gold.iapSKU);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(gold.iapSKU.google) == false)
                        {
                            skus.Add(gold.iapSKU);
                        }
                    }
                }
            }
            if (NoADsSKU != null)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (string.IsNullOrEmpty(NoADsSKU.apple) == false)
                    {
                        skus.Add(NoADsSKU);
                        nonConsume.Add(NoADsSKU.apple);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(NoADsSKU.google) == false)
                    {
                        skus.Add(NoADsSKU);
                        nonConsume.Add(NoADsSKU.google);
                    }
                }
            }
            // The SKU arrays must be set before InitIAP so initialization sees them.
            iapManager.nonConsume = nonConsume.ToArray();
            iapManager.allSKUs = skus.ToArray();
            // The restore callback is assigned, which replaces any earlier one. The failure
            // handler is added to any existing handlers.
            iapManager.restoreIAPCallback = RestoreAnimalResult;
            iapManager.failedIAPCallback += RestoreFailed;
            iapManager.InitIAP();
        }
        
        // The "RestoreStage" pref is written only after a signed-in restore. Until then, each
        // launch that is not a test waits here for RestoreStage before going on.
        if (!isTest)
        {
            isRestoreStage = PlayerPrefs.HasKey("RestoreStage");
            if (isRestoreStage == false)
                yield return StartCoroutine("RestoreStage");
        }
        // Sets the first ad threshold before the title scene opens.
        this.UpdateShowADCount();
        HideProgress();

        MoveTitle();
    }

    /// <summary>
    /// Reads every persisted value into memory and initializes the stage and pet data. It runs
    /// once, from the first Awake.
    /// </summary>
    void LoadData()
    {        
        isNoADs = PlayerPrefs.HasKey("NoADs") || isTV;
        // A stored value of 1 means notifications are off.
        isNoPush = PlayerPrefs.GetInt("PushAlert", 0) == 1;
        currentAnimal = PlayerPrefs.GetInt("Current Animal", 0);
        currentStage = PlayerPrefs.GetInt("Current Stage", 0);
        bestInfinite = MD5Value.Instance.SetInt("bestInfinite", PlayerPrefs.GetInt("bestInfinite", 0));
        MD5Value.Instance.SetInt("hidden", PlayerPrefs.GetInt("Hidden Stage", -1));
        // Converts the older "My Coins" string key into the integer "My Golds" key and deletes the
        // old key, so this branch runs at most once per device.
        if (PlayerPrefs.HasKey("My Coins") == true)
        {
            int now = MD5Value.Instance.SetInt("gold", int.Parse(PlayerPrefs.GetString("My Coins", "0")));
            PlayerPrefs.DeleteKey("My Coins");
            PlayerPrefs.SetInt("My Golds", now);
            PlayerPrefs.Save();
        }
        else
        {
            MD5Value.Instance.SetInt("gold", PlayerPrefs.GetInt("My Golds", 0));
        }

        // With no stored time, the default is now, so the first free gift is available at once.
        freeCoinTime = PlayerPrefs.GetString("Free Coins", UnbiasedTime.Instance.Now().ToString());
        // 사용된 쿠폰 목록을 가져온다
        string couponList = PlayerPrefs.GetString("UsedCoupon", string.Empty);
        usedCoupon = couponList.Split(',');

        if (stageData != null)
        {
            // After Init, the first stage is opened at level 0 if it has no level yet, so a new
            // player always has one playable stage.
            for (int i = 0; i < stageData.Count; i++)
            {
                stageData[i].Init();
                if (i == 0 && stageData[i].level < 0)
                    stageData[i].SetLevel(0, false);
            }
        }
        if (animalData != null)
        {
            // The first pet is initialized with 1 and the rest with 0, which makes the first pet
            // the starting character.
            for (int i = 0; i < animalData.Count; i++)
            {
                if (i == 0)
                    animalData[i].Init(1);
                else
                    animalData[i].Init(0);
            }
        }

        // "SoundEffect" set to 1 mutes every sound through the global listener volume.
        AudioListener.volume = PlayerPrefs.GetInt("SoundEffect", 0) == 1 ? 0 : 1f;
    }

    /// <summary>
    /// Returns false when the code matches an entry in the stored used list, and true otherwise. It
    /// only checks the list and records nothing.
    /// </summary>
    public bool CheckCoupon(string code)
    {
        // 사용된 쿠폰 목록을 가져온다
        string couponList = PlayerPrefs.GetString("UsedCoupon", string.Empty);
        usedCoupon = couponList.Split(',');
        if (usedCoupon != null)
        {
            for (int i = 0; i < usedCoupon.Length; i++)
            {
                if (usedCoupon[i].Equals(code))
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 히든 스테이지 면수를 반환한다.
    /// </summary>
    /// <returns></returns>
    public int GetHiddenStage()
    {
        // Returns -1 when no hidden stage is set, as written by ClearHiddenStage and used as the
        // default in LoadData.
        return MD5Value.Instance.GetInt("hidden");
    }

    /// <summary>
    /// 히든 스테이지를 초기화한다.
    /// </summary>
    public void ClearHiddenStage()
    {
        // Stores -1 in both MD5Value and PlayerPrefs, then tells listeners with stage 0 and no
        // change.
        PlayerPrefs.SetInt("Hidden Stage", MD5Value.Instance.SetInt("hidden", -1));
        PlayerPrefs.Save();

        if (HiddenStageCallback != null)
            HiddenStageCallback(0, false);
    }

    /// <summary>
    /// 스테이지 최대치 안에서 인덱스롤 반환한다.
    /// </summary>
    /// <returns></returns>
    public int RandomStageIndex()
    {
        // The integer Random.Range excludes its upper bound, and LastStage is at least 1. With
        // three leading open stages the result is 0, 1 or 2.
        return UnityEngine.Random.Range(0, LastStage());
    }

    /// <summary>
    /// 히든 스테이지를 업데이트시켜 준다.
    /// </summary>
    /// <param name="stage"></param>
    public void UpdateHiddenStage(int stage, bool isChange)
    {
        // Resets the refresh flag and, when isChange is set, also moves the current stage to the
        // hidden stage.
        isTimeRefresh = false;
        if (isChange)
            currentStage = stage;
        PlayerPrefs.SetInt("Hidden Stage", MD5Value.Instance.SetInt("hidden", stage));
        PlayerPrefs.Save();
        // 히든 스테이지에 대한 랜덤 레벨도 가져온다.
        PlayerPrefs.SetInt("Hidden Level", UnityEngine.Random.Range(0, 20));
        PlayerPrefs.Save();

        // The callback receives the one-based stage number.
        if (HiddenStageCallback != null)
            HiddenStageCallback(stage + 1, isChange);
    }

    /// <summary>
    /// 무료 코인을 얻을 수 있는지 확인한다.
    /// </summary>
    /// <returns></returns>
    public bool CheckFreeGift()
    {
        // True once the stored gift time is at or before the current UnbiasedTime.
        return DateTime.Parse(freeCoinTime) <= UnbiasedTime.Instance.Now();
    }

    /// <summary>
    /// 무료 코인을 얻는데 몇분 남았는지 등을 반환한다.
    /// </summary>
    /// <param name="isHour">두개 이상인데 시간 표시를 하고 싶은지 여부</param>
    /// <param name="readyName">다했을때 표시하고 싶은 문자열 지정 뒤에 Localization.Instance.Get(readyName)으로 다시 체크한다.</param>
    /// <returns>다했다면 readyName 하나만 담긴 배열, 아니면 [0]이 분(또는 시:분), [1]이 초인 배열</returns>
    public string[] RemainFreeGift(bool isHour, string readyName = "READY")
    {
        // Works in ticks. With 1 h 30 min 5 s left, isHour gives "01:30" and "05", while isHour
        // false gives "30" and "05" because only the minutes part of the span is formatted.
        long remainTime = DateTime.Parse(freeCoinTime).Ticks - UnbiasedTime.Instance.Now().Ticks;
        string[] text = null;
        if (remainTime > 0)
        {
            TimeSpan span = TimeSpan.FromTicks(remainTime);
            text = new string[2];
            if (isHour)
                text[0] = string.Format("{0:00}:{1:00}", span.Hours, span.Minutes);
            else
                text[0] = span.Minutes.ToString("00");
            text[1] = span.Seconds.ToString("00");
        }
        else
        {
            // Once the wait is over, each call returns the ready text and also clears the hidden
            // stage, which raises HiddenStageCallback on every such call.
            text = new string[] { readyName };
            // 히든 스테이지를 초기화한다.
            ClearHiddenStage();
        }
        return text;
    }

    /// <summary>
    /// 무료 코인 대기 시간을 갱신하고 알림을 예약한다.
    /// </summary>
    public void UpdateFreeGift()
    {
        // Starts a new wait of freeInterval minutes from now, saves it, and schedules the reminder
        // unless notifications are off.
        isTimeRefresh = true;
        isGetFreeGold = false;
        DateTime time = UnbiasedTime.Instance.Now().AddMinutes(freeInterval);
        freeCoinTime = time.ToString();
        PlayerPrefs.SetString("Free Coins", freeCoinTime);
        PlayerPrefs.Save();

        if (isNoPush == false)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Android
                Util.SendNotification(1, freeInterval * 60, Localization.Instance.Get(notifyTitle), Localization.Instance.Get(notifyContent),
                    new Color32(0xff, 0x44, 0x44, 255), true, true, true, "");
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// 무료 코인 생기는 딜레이를 리셋시킨다.
    /// </summary>
    public void ResetFreeGift()
    {
        // Only the pref is removed, and freeCoinTime in memory keeps its value. The next LoadData
        // then defaults the gift time to now.
        if (PlayerPrefs.HasKey("Free Coins") == true)
        {
            PlayerPrefs.DeleteKey("Free Coins");
            PlayerPrefs.Save();
        }
    }

    public void AddPlayCount()
    {
        playCount++;
    }

    /// <summary>
    /// playCount is not persisted, so it starts from zero on each launch.
    /// </summary>
    public int GetPlayCount()
    {
        return playCount;
    }

    public bool IsNoADs
    {
        get
        {
            return isNoADs;
        }
    }

    /// <summary>
    /// Reads the pref again on every access, so the value matches any change made through
    /// SetPushState.
    /// </summary>
    public bool IsNoPush
    {
        get
        {
            isNoPush = PlayerPrefs.GetInt("PushAlert", 0) == 1;
            return isNoPush;
        }
    }

    /// <summary>
    /// 노티 알림을 설정
    /// </summary>
    /// <param name="isOn"></param>
    public void SetPushState(bool isOn)
    {
        if (isOn == true)
        {
            // 수신을 한다.
            isNoPush = false;
        }
        else
        {
            // 수신을 멈춘다.
            isNoPush = true;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Android
                Util.CancelNotification(1);
            }
            else
            {
            }
        }
        PlayerPrefs.SetInt("PushAlert", isNoPush ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The flag and key are written only the first time. LoadData sets isNoADs from the key on
    /// later launches.
    /// </summary>
    public void SetNoADs()
    {
        if (PlayerPrefs.HasKey("NoADs") == false)
        {
            isNoADs = true;
            PlayerPrefs.SetString("NoADs", "SET");
            PlayerPrefs.Save();
        }
    }

    public bool CheckShowADCount()
    {
        return true;
    }

    public void UpdateShowADCount()
    {
        // With playCount 5, ShowMinCountAD 1 and ShowMaxCountAD 20, the integer Random.Range gives
        // a value from 6 to 25, because the upper bound is raised by one to include it.
        showAD = playCount + UnityEngine.Random.Range(ShowMinCountAD, ShowMaxCountAD + 1);
        Debug.Log("Play Count : " + playCount + " ShowAD : " + showAD);
    }

    /// <summary>
    /// Brings stage progress in line with the player's achievements. On iOS, achievement i is
    /// paired with stageData[i]: higher local progress is reported upward, and higher remote
    /// progress is copied down. On Android, a stage whose achievement exists and is still hidden is
    /// treated as fully cleared unless it is already at 100%.
    /// </summary>
    public IEnumerator RestoreStage()
    {
        Debug.Log("Restore");
        // Without a local user there is nothing to read, and the restore flag stays unset.
        if (Social.localUser == null)
            yield break;
        if (Social.localUser.authenticated)
        {
            Debug.Log("Restore -> authenticated");
            bool isNext = false;
            bool isRestore = false;
            ShowProgress();
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IAchievement[] achievements = null;
                Social.LoadAchievements((obj) =>
                {
                    achievements = obj;
                    isNext = true;
                });
                // The load callback sets isNext, and the coroutine yields one frame at a time
                // until it does.
                while (isNext == false)
                    yield return null;
                if (achievements != null && stageData != null)
                {
                    WriteLog(string.Format("Achievement Count : {0}", achievements.Length.ToString()));
                    for (int i = 0; i < achievements.Length; i++)
                    {
                        // Local progress is cast-compared against the remote value. When local is
                        // ahead, the remote value is raised and the coroutine waits for the report
                        // to finish before the next stage.
                        if (stageData[i].GetPercentage() > (int)achievements[i].percentCompleted)
                        {
                            achievements[i].percentCompleted = stageData[i].GetPercentage();
                            isNext = false;
                            achievements[i].ReportProgress((success) =>
                            {
                                isNext = true;
                            });
                            while (isNext == false)
                                yield return null;
                        }
                        else if (achievements[i].percentCompleted > 0 && stageData[i].GetPercentage() != (int)achievements[i].percentCompleted)
                        {
                            isRestore = true;
                            // Remote progress becomes a level count. For example, 50% of 20 levels
                            // is 10, and levels 0 to 9 are then given status 0.
                            stageData[i].SetLevel((int)(achievements[i].percentCompleted * 0.01f * stageData[i].levelCount), false);
                            for (int j = 0; j < stageData[i].level; j++)
                            {
                                stageData[i].SetLevelStatus(j, 0, true);
                            }
                        }
                    }
                    // Listeners are told only when at least one stage changed.
                    if (isRestore == true && ResetCallback != null)
                        ResetCallback();
                    HideProgress();
                }
            }
            else
            {
                Debug.Log("Restore -> authenticated -> Android");
                string ahcieveId = string.Empty;
                for (int i = 0; i < stageData.Count; i++)
                {
                    ahcieveId = GetStageAchievementGoogle(i + 1);
                    GooglePlayGames.BasicApi.Achievement achieve = PlayGamesPlatform.Instance.GetAchievement(ahcieveId);
                    if (achieve != null && achieve.IsRevealed == false && stageData[i].GetPercentage() < 100)
                    {
                        isRestore = true;
                        stageData[i].SetLevel(stageData[i].levelCount, false);
                        for (int j = 0; j < stageData[i].level; j++)
                        {
                            stageData[i].SetLevelStatus(j, 0, true);
                        }
                    }
                }
                if (isRestore == true && ResetCallback != null)
                    ResetCallback();
                HideProgress();
            }
            // Written only on the signed-in path, so a restore without a signed-in user runs again
            // on a later launch.
            PlayerPrefs.SetInt("RestoreStage", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 골드를 가져온다.
    /// </summary>
    /// <returns></returns>
    public int GetCoin()
    {
        // The balance comes from MD5Value and not from PlayerPrefs.
        return MD5Value.Instance.GetInt("gold");
    }

    /// <summary>
    /// Ignores zero or negative amounts. It caps the balance at 999,999,999: 999,999,990 plus 20 is
    /// stored as 999,999,999. At the cap nothing is stored, but the callback still fires with the
    /// current balance.
    /// </summary>
    public void AddCoin(int value)
    {
        if (value <= 0)
            return;
		
        int gold = GetCoin();
        if (gold < 999999999)
        {
            int now = gold + value;
            if (now > 999999999)
                gold = MD5Value.Instance.SetInt("gold", 999999999);
            else
                gold = MD5Value.Instance.AddToInt("gold", value);
            PlayerPrefs.SetInt("My Golds", gold);
            PlayerPrefs.Save();
        }
		
        if (AddCoinCallback != null)
            AddCoinCallback(gold);
    }

    /// <summary>
    /// 스파 가격만큼 골드 사용할때 사용한다.
    /// 성공여부를 반환한다.
    /// </summary>
    /// <param name="value">가격</param>
    /// <returns></returns>
    public bool SpendCoin(int value)
    {
        // Returns false for a non-positive price or too little gold. Otherwise it deducts the
        // price, saves the new balance, notifies listeners and returns true.
        if (value <= 0)
            return false;

        int gold = GetCoin();
        if (gold >= value)
        {
            gold = MD5Value.Instance.AddToInt("gold", -value);
            PlayerPrefs.SetInt("My Golds", gold);
            PlayerPrefs.Save();
            if (SpendCoinCallback != null)
                SpendCoinCallback(gold);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 현재 선택되어진 캐릭터 인덱스를 반환한다.
    /// </summary>
    /// <returns></returns>
    public int GetAnimalIndex()
    {
        return currentAnimal;
    }

    /// <summary>
    /// 소유한 캐릭터 수를 가져온다.
    /// </summary>
    /// <returns></returns>
    public int GetAnimalCount()
    {
        if (animalData != null)
        {
            // Counts the pets whose status is above zero.
            return animalData.FindAll(a => a.status > 0).Count;
        }
        return 0;
    }

    /// <summary>
    /// 현재 선택되어진 캐릭터 정보를 반환한다.
    /// </summary>
    /// <returns></returns>
    public AnimalData GetAnimalData()
    {
        return GetAnimalData(currentAnimal);
    }

    /// <summary>
    /// 해당 캐릭터 정보를 반환한다.
    /// </summary>
    /// <param name="index">캐릭터 인덱스</param>
    /// <returns></returns>
    public AnimalData GetAnimalData(int index)
    {
        // Returns null for a negative index, for an index past the end, or when there is no list.
        if (index >= 0 && animalData != null && animalData.Count > index)
            return animalData[index];
        return null;
    }

    /// <summary>
    /// 현재 선택한 캐릭터 놀이를 가져오는데 사용합니다.
    /// </summary>
    /// <returns></returns>
    public GameObject GetAnimalPrefab()
    {
        return GetAnimalPrefab(GetAnimalData());
    }

    public GameObject GetAnimalPrefab(string name)
    {
        if (animalData != null)
        {
            // Finds the first pet whose name matches exactly. An unknown name yields null through
            // the AnimalData overload.
            AnimalData one = animalData.Find(a => a.name.Equals(name));
            return GetAnimalPrefab(one);
        }
        return null;
    }

    public GameObject GetAnimalPrefab(AnimalData animal)
    {
        if (animal != null)
            return animal.prefab;
        return null;
    }

    /// <summary>
    /// 캐릭터를 변경한다.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool ChangeAnimal(int index)
    {
         // Choosing the pet that is already selected returns false without saving or raising the
         // callback.
         if (currentAnimal != index)
        {
            //가지고 있는지 체크
            // 해당 캐릭터를 가지고 있으면 변경
            if (isTest == true)
            {
                // 전부 선택
                currentAnimal = index;
                PlayerPrefs.SetInt("Current Animal", currentAnimal);
                PlayerPrefs.Save();

                if (ChangeAnimalCallback != null)
                    ChangeAnimalCallback(currentAnimal);

                return true;
            }
            else if (animalData.Count > index && animalData[index].hasAnimal())
            {
                currentAnimal = index;
                PlayerPrefs.SetInt("Current Animal", currentAnimal);
                PlayerPrefs.Save();

                if (ChangeAnimalCallback != null)
                    ChangeAnimalCallback(currentAnimal);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Read-once: after SetStage, the first read returns the stored index and resets it to -1, and
    /// later reads return currentStage.
    /// </summary>
    public int PrevStage
    {
        get
        {
            if (prevStage != -1)
            {
                int stage = prevStage;
                prevStage = -1;
                return stage;
            }
            return currentStage;
        }
    }

    /// <summary>
    /// 현재 선택되어진 스테이지 인덱스를 반환한다.
    /// </summary>
    /// <returns></returns>
    public int GetStageIndex()
    {
        return currentStage;
    }

    /// <summary>
    /// 현재 선택되어진 레벨 인덱스를 반환한다.
    /// </summary>
    /// <returns></returns>
    [Obsolete("사용하지 마시오.")]
    public int GetLevelIndex()
    {
        return currentLevel;
    }

    /// <summary>
    /// 현재 스테이지의 데이터를 반환한다.
    /// </summary>
    /// <returns></returns>
    public StageData GetStageData()
    {
        return GetStageData(currentStage);
    }

    /// <summary>
    /// 해당 스테이지의 데이터를 반환한다.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public StageData GetStageData(int index)
    {
        // An index past the end is clamped to the last stage: with 5 stages, index 9 returns stage
        // 4. A negative index returns null.
        if (index >= 0 && stageData != null)
        {
            if (stageData.Count - 1 < index)
                index = stageData.Count - 1;
            return stageData[index];
        }
        return null;
    }

    /// <summary>
    /// 현재 진행하는 스테이지의 클리어 및 레벨의 상태를 업데이트한다.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public StageData SetStageData(int level, int levelStatus)
    {
        // Applies to currentStage, so OpenStage or ChangeStage must have set it first.
        return SetStageData(currentStage, level, levelStatus);
    }

    /// <summary>
    /// 해당 스테이지의 클리어 및 레벨의 상태를 업데이트한다.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public StageData SetStageData(int index, int level, int levelStatus)
    {
        // level is one-based: its status is stored at index level - 1. SetLevel's result gives the
        // achievement percent; with a result of 5 and 20 levels, that is 25%. The total score is
        // reported even when the index is out of range.
        StageData one = null;
        // 리뷰에 대한 스테이지 설정을 초기화 적용
        reviewStage = index;
        // 리뷰 상태값을 체크
        CheckReviewState(level);

        if (stageData != null)
        {
            if (stageData.Count > index)
            {
                one = stageData[index];
                one.SetLevelStatus(level - 1, levelStatus, false);
                int percent = (int)((float)one.SetLevel(level, false)/one.levelCount * 100);
                SetAchieveStage(index + 1, percent);
            }
            // 점수에 대한 업데이트 진행
            SetSocialScore(GetScore());
        }
        return one;
    }

    /// <summary>
    /// 인피니티 점수가 갱신 되었을때 사용한다.
    /// </summary>
    /// <param name="score"></param>
    public void SetInfiniteScore(int score)
    {
        // Compares with the MD5Value copy, and saves and reports only a strictly higher score.
        bestInfinite = MD5Value.Instance.GetInt("bestInfinite");
        if (score > bestInfinite)
        {
            bestInfinite = MD5Value.Instance.SetInt("bestInfinite", score);
            PlayerPrefs.SetInt("bestInfinite", bestInfinite);
            PlayerPrefs.Save();
            SetSocialInfiniteScore(bestInfinite);
        }
    }

    /// <summary>
    /// 클리어한 스테이지 수를 반환한다.
    /// </summary>
    /// <returns></returns>
    public int LastStage()
    {
        // Counts the leading open stages and stops at the first closed one. Open, open, closed,
        // open gives 2; an empty list gives 1.
        int count = 1;
        if (stageData != null)
        {
            for (int i = 0; i < stageData.Count; i++)
            {
                if (stageData[i].isOpen() == false)
                    break;
                count = i + 1;
            }
        }
        return count;
    }

    /// <summary>
    /// 현재 계섹되었어진 점수를 가져온다.
    /// </summary>
    /// <returns></returns>
    public long GetScore()
    {
        // Adds up the positive level statuses of every stage whose level is 0 or more. Stages that
        // are not open add nothing.
        if (stageData != null)
        {
            long score = 0;
            for (int i = 0; i < stageData.Count; i++)
            {
                if (stageData[i].level >= 0)
                {
                    for (int j = 0; j < stageData[i].LevelStatus.Length; j++)
                    {
                        if (stageData[i].LevelStatus[j] > 0)
                            score += stageData[i].LevelStatus[j];
                    }
                }
            }
            return score;
        }
        return 0;
    }

    /// <summary>
    /// 스테이지를 변경한다.
    /// </summary>
    /// <param name="stage"></param>
    public void ChangeStage(int stage)
    {
        // stage is one-based. currentStage moves even to a closed stage, but only an open stage is
        // saved as "Current Stage".
        currentStage = stage - 1;
        if (stageData[stage-1].isOpen() == true)
        {
	        PlayerPrefs.SetInt("Current Stage", currentStage);
	        PlayerPrefs.Save();
        }
        // 뭔가 UI에 대한 업데이트가 필요하다.
        if (ChangeStageCallback != null)
            ChangeStageCallback(stage - 1);
    }

    /// <summary>
    /// 스테이지를 해금한다.
    /// </summary>
    /// <param name="stage"></param>
    public void OpenStage(int stageIndex)
    {
        // Opens the stage at level 0 if it has no level yet, then selects it and saves it.
        // GetStageData clamps an index past the end.
        StageData one = GetStageData(stageIndex);
        if (one.level < 0)
            one.SetLevel(0, false);
        currentStage = stageIndex;
        PlayerPrefs.SetInt("Current Stage", currentStage);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 스테이지를 해금하고 변경한다.
    /// </summary>
    /// <param name="stage"></param>
    public void OpenStage(int stageIndex, System.Action callback)
    {
        // The local callback runs before OpenStageCallback, which receives the one-based stage
        // number.
        OpenStage(stageIndex);
        if (callback != null)
            callback();
	
        if (OpenStageCallback != null)
            OpenStageCallback(stageIndex + 1);
    }

    /// <summary>
    /// 스테이지를 팝업으로 보여주기전에 데이터만 설정한다.
    /// </summary>
    /// <param name="StageIndex"></param>
    public void SetStage(int stageIndex)
    {
        // Users with no ads get the stage opened at level 0 immediately.
        prevStage = stageIndex;
        StageData one = GetStageData(stageIndex);
        isOpenStage = true;
        if (IsNoADs == true && one.level < 0)
            one.SetLevel(0, false);
    }

    public void ClearMemory()
    {
        // Forces a garbage collection and unloads unreferenced assets before a scene load.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    public void PlayGame()
    {
        // Saves the current stage before leaving, so a relaunch resumes on it.
        if (isLoadLevel == true)
            return;
		
		PlayerPrefs.SetInt("Current Stage", currentStage);
        PlayerPrefs.Save();
        if (sceneManager != null)
            sceneManager.Move(GameSceneName);
        else
            StartCoroutine("LoadLevel", GameSceneName);
    }

    public void InfiniteGame()
    {
        if (sceneManager != null)
            sceneManager.Move(InfiniteSceneName);
        else
            StartCoroutine("LoadLevel", InfiniteSceneName);
    }

    public bool IsAvailableReview()
    {
        // The pref holds "version,stage". For example, with "0,0", versionCode 12, reviewStage 3
        // and isReview set, the version differs and 0 < 3, so the result is true.
        string[] savedData = PlayerPrefs.GetString("IsReview", "0,0").Split(',');
        if (isReview == true && int.Parse(savedData[0]) != versionCode)
        {
            Debug.Log(savedData[0] + ", " + savedData[1] + "(" + reviewStage + ")");
            if (int.Parse(savedData[1]) < reviewStage)
            {
                Debug.Log("Is Available Review : true");
                return true;
            }
        }
        Debug.Log("Is Available Review : false -> " + savedData[0] + ", " + savedData[1] + "(" + reviewStage + ")");
        return false;
    }
    public void CheckReviewState(int _Level)
    {
        // Review becomes eligible from stage index 1 (the second stage) once the reported level is
        // 10 or more. Any other SetStageData call clears it.
        if (reviewStage >= 1 && _Level >= 10)
        {
            isReview = true;
            Debug.Log("IsReview : true");
        }
        else
        {
            isReview = false;
            Debug.Log("IsReview : false");
        }
    }
    /// <summary>
    /// With isLate true the stored version is kept, so the prompt can come again at a later stage
    /// in the same version. Either way the stage is recorded and isReview is cleared.
    /// </summary>
    public void SetReviewState(bool isLate = false)
    {
        string[] savedData = PlayerPrefs.GetString("IsReview", "0,0").Split(',');
        if (isLate == false)
            savedData[0] = versionCode.ToString();
        savedData[1] = reviewStage.ToString();
        PlayerPrefs.SetString("IsReview", string.Join(",", savedData));
        PlayerPrefs.Save();
        isReview = false;
    }

    public void MoveTitle()
    {
        if (isLoadLevel == true)
            return;
        if (sceneManager != null)
            sceneManager.Move(TitleSceneName);
        else
            StartCoroutine("LoadLevel", TitleSceneName);
    }

    public void ReloadScene()
    {
        if (isLoadLevel == true)
            return;
        if (sceneManager != null)
            sceneManager.Move(Application.loadedLevelName);
        else
            StartCoroutine("LoadLevel", Application.loadedLevelName);
    }

    /// <summary>
    /// The flag blocks re-entry while the asynchronous load runs, and it is cleared after isDone.
    /// The overlay stays up until then.
    /// </summary>
    IEnumerator LoadLevel(string sceneName)
    {
        if (isLoadLevel == false)
        {
            isLoadLevel = true;
            ShowProgress();
            ClearMemory();
            AsyncOperation levelAsync = Application.LoadLevelAsync(sceneName);
            while (levelAsync.isDone == false)
                yield return null;
            HideProgress();
            isLoadLevel = false;
        }
    }

    /// <summary>
    /// The type argument is not used, and callback is handed on as given.
    /// </summary>
    public void ShowADs(int type, System.Action<bool> callback)
    {
        AdsManager.Instance.ShowVideo(callback);    //광고가 애매해서 비디오만 나가게 처리
    }

    public void ShowInterstitialAD(System.Action<bool> callback)
    {
        AdsManager.Instance.ShowInterstitial(callback);
    }

    #region Social, Social Plugin, Social
    /// <summary>
    /// A null callback is passed straight to Authenticate.
    /// </summary>
    public void SocialAuthenticate(Action<bool> callback = null)
    {
        Social.localUser.Authenticate(callback);
    }

    /// <summary>
    /// When not signed in, it signs in first. After a successful sign-in it starts a stage restore
    /// if none is recorded, then shows the UI. A failed sign-in only hides the overlay.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            ShowProgress();
            SocialAuthenticate((success) =>
            {
                HideProgress();
                if (success)
                {
                    if (isRestoreStage == false)
                        StartCoroutine("RestoreStage");
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }

    public void ShowAchievement()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            ShowProgress();
            SocialAuthenticate((success) =>
            {
                HideProgress();
                if (success)
                {
                    if (isRestoreStage == false)
                        StartCoroutine("RestoreStage");
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    /// <summary>
    /// Chooses the leaderboard id by platform and reports only while signed in. The result is only
    /// logged.
    /// </summary>
    public void SetSocialScore(long score)
    {
        string value = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            value = "CUTERUN3D.HIGHSCORE.NORMAL";
        }
        else
        {
            value = "CgkIyJq1kfUHEAIQFQ";
        }
		if(Social.localUser.authenticated)
		{
	        Social.ReportScore(score, value, _success =>
	        {
	            Debug.Log(_success ? "Reported score successfully" : "Failed to report score");
	        });
		}
		else
		{
		}
    }

    /// <summary>
    /// There is no leaderboard id on iOS, so the method returns there without reporting.
    /// </summary>
    public void SetSocialInfiniteScore(long score)
    {
        string value = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            value = string.Empty;          
        }
        else
        {
            value = "CgkIyJq1kfUHEAIQEw";
        }

        if (string.IsNullOrEmpty(value))
            return;

		if(Social.localUser.authenticated)
		{
	        Social.ReportScore(score, value, _success =>
	        {
	            Debug.Log(_success ? "Reported score successfully" : "Failed to report score");
	        });
		}
		else
		{
		}
    }

    /// <summary>
    /// A negative percentage is ignored. The achievement id is built from the stage number on iOS
    /// and comes from GetStageAchievementGoogle elsewhere.
    /// </summary>
    public void SetAchieveStage(int stage, int percentage)
    {
        if (percentage < 0)
            return;

        string value = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            value = string.Format("CUTERUN3D.STAGE.{0}", stage);
        }
        else
        {
            value = GetStageAchievementGoogle(stage);
        }
		if(Social.localUser.authenticated)
		{
	        Social.ReportProgress(value, percentage, _success =>
	        {
	            Debug.Log(_success ? "Reported score successfully" : "Failed to report score");
	        });
		}
		else
		{
		}
    }

    /// <summary>
    /// Maps stage numbers 1 to 16 to their achievement ids. Any other number returns an empty
    /// string.
    /// </summary>
    public string GetStageAchievementGoogle(int stage)
    {
        string value = string.Empty;
        switch (stage)
        {
            case 1: value = "CgkIyJq1kfUHEAIQAQ"; break;
            case 2: value = "CgkIyJq1kfUHEAIQAg"; break;
            case 3: value = "CgkIyJq1kfUHEAIQAw"; break;
            case 4: value = "CgkIyJq1kfUHEAIQBA"; break;
            case 5: value = "CgkIyJq1kfUHEAIQBQ"; break;
            case 6: value = "CgkIyJq1kfUHEAIQBw"; break;
            case 7: value = "CgkIyJq1kfUHEAIQCA"; break;
            case 8: value = "CgkIyJq1kfUHEAIQCQ"; break;
            case 9: value = "CgkIyJq1kfUHEAIQCg"; break;
            case 10: value = "CgkIyJq1kfUHEAIQCw"; break;
            case 11: value = "CgkIyJq1kfUHEAIQDA"; break;
            case 12: value = "CgkIyJq1kfUHEAIQDQ"; break;
            case 13: value = "CgkIyJq1kfUHEAIQDg"; break;
            case 14: value = "CgkIyJq1kfUHEAIQDw"; break;
            case 15: value = "CgkIyJq1kfUHEAIQEA"; break;
            case 16: value = "CgkIyJq1kfUHEAIQEQ"; break;
            default: value = string.Empty; break;
        }
        return value;
    }

    public void GooglePlayLogout()
    {
        // Signs out only while the Play Games user is signed in.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SignOut();
        }
    }

    /// <summary>
    /// ReadPixels copies from the active render target, so what is captured depends on when this is
    /// called in the frame.
    /// </summary>
    public void CaptureScreenshot()
    {
        mScreenImage = new Texture2D(Screen.width, Screen.height);
        mScreenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        mScreenImage.Apply();
        Debug.Log("Captured screen: " + mScreenImage);
    }

    /// <summary>
    /// Fetches all saved games from the network, then shows a picker with one slot and neither
    /// create nor delete. When not signed in, it signs in and calls itself again, or hides the
    /// overlay if sign-in fails.
    /// </summary>
    public void LoadFromCloud()
    {
        ShowProgress();
        if (Social.localUser.authenticated)
        {
            DoFetchAll(() =>
            {
                ShowProgress();
                Debug.Log("Loading game progress from the cloud.");
                mSaving = false;
                ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select saved game to load",
                                                               1,
                                                               false,
                                                               false,
                                                               SavedGameSelected);
            });
        }
        else
        {
            SocialAuthenticate((isSuccess) =>
            {
                if (isSuccess == true)
                {
                    LoadFromCloud();
                }
                else
                {
                    HideProgress();
                }
            });
        }
    }

    /// <summary>
    /// A null filename opens the picker so the player can choose or create a slot. A given filename
    /// opens that save directly, keeping the original copy on conflict.
    /// </summary>
    public void SaveToCloud(string filename)
    {
        ShowProgress();
        if (Social.localUser.authenticated)
        {
            Debug.Log("Saving progress to the cloud...");
            mSaving = true;
            if (filename == null)
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Save game progress",
                                                               1,
                                                               true, // show save allocating save window
                                                               true, // save new is available
                                                               SavedGameSelected);
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
                    filename,
                    DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseOriginal,
                    SavedGameOpened);
            }
        }
        else
        {
            SocialAuthenticate((isSuccess) =>
            {
                if (isSuccess == true)
                {
                    SaveToCloud(filename);
                }
                else
                {
                    HideProgress();
                }
            });
        }
    }

    /// <summary>
    /// Called from the picker. A new slot chosen for saving has no filename, so one is built from
    /// DateTime.Now.ToBinary. The save is opened keeping the version with the longest playtime.
    /// Cancelling or any error hides the overlay.
    /// </summary>
    public void SavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            string filename = game.Filename;
            Debug.Log("opening saved game:  " + game);

            if (mSaving)
            {
                // Modify it when you want.
                if (filename == null || filename.Length == 0)
                {
                    filename = "save" + System.DateTime.Now.ToBinary();
                }
            }

            // opening the game
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
                filename,
                DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                SavedGameOpened);
        }
        else
        {
            Debug.LogWarning("Error selecting save game: " + status);
            HideProgress();
        }
    }

    /// <summary>
    /// On the save path it packs the current stage, pet, coins and all pet and stage data into
    /// SaveData, adds the cover image and commits. On the load path it reads the bytes into
    /// SavedGameLoaded.
    /// </summary>
    public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (mSaving)
            {
                if (mScreenImage == null)
                {
                    CaptureScreenshot();
                }
                // Encode the current cover image into a PNG byte array...
                byte[] pngCoverImage = mScreenImage == null ? null : mScreenImage.EncodeToPNG();

                // update the time played
                Debug.Log("Saving to " + game);
                SaveData curSave = new SaveData();
                curSave.SetData(currentStage, currentAnimal, GetCoin(), animalData.ToArray(), stageData.ToArray());

                // Converse to data stream.
                byte[] data = curSave.GetBytes();

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // setting the cover image
                if (pngCoverImage != null)
                {
                    Debug.Log("Save image of len " + pngCoverImage.Length);
                    builder = builder.WithUpdatedPngCoverImage(pngCoverImage);
                }
                else
                {
                    Debug.Log("No image avail");
                }
                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, data,
                                                              SavedGameWritten);
            }
            else
            {
                // opening the game
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
            }
        }
        else
        {
            Debug.LogWarning("Error opening game: " + status);
            HideProgress();
        }
    }

    /// <summary>
    /// Applies a cloud save over local state. Pets missing from the save are reset to 0, and stages
    /// missing from it are reset. Level statuses are read by the "level_i" keys for each stage's
    /// LevelStatus length. The loop after that opens each stage whose previous stage is cleared.
    /// </summary>
    public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveGameLoaded, success=" + status);
            SaveData loadData = new SaveData();
            loadData = loadData.GetData(data);

            currentAnimal = loadData.currentAnimal;
            currentStage = loadData.currentStage;
            // The loaded balance and pet are kept in PlayerPrefs too, as AddCoin, SpendCoin and
            // ChangeAnimal keep them.
            MD5Value.Instance.SetInt("gold", loadData.currentCoin);
            PlayerPrefs.SetInt("My Golds", loadData.currentCoin);
            PlayerPrefs.SetInt("Current Animal", currentAnimal);
            PlayerPrefs.Save();

            // Each pet is reset to the saved status, or to 0 when the save has no entry for its
            // name.
            foreach (AnimalData one in animalData)
            {
                if (loadData.animals.ContainsKey(one.name))
                {
                    one.status = loadData.animals[one.name];
                    one.ResetStatus(one.status);
                }
                else
                    one.ResetStatus(0);
            }
            string key = string.Empty;
            foreach (StageData one in stageData)
            {
                if (loadData.stages.ContainsKey(one.name))
                {
                    one.SetLevel(loadData.stages[one.name], true);
                    if (loadData.levels != null)
                    {
                        if (loadData.levels[one.name] != null && loadData.levels[one.name].Count > 0)
                        {
                            for (int i = 0; i < one.LevelStatus.Length; i++)
                            {
                                key = string.Format("level_{0}", i);
                                one.SetLevelStatus(i, loadData.levels[one.name][key], true);
                            }
                        }

                        if (loadData.stagesReward != null && loadData.stagesReward.Count > 0)
                        {
                            one.SetReward(loadData.stagesReward[one.name]);
                        }
                    }
                }
                else
                {
                    one.ResetLevel();
                }
            }
            // Opens a closed stage at level 0 when the stage before it is cleared, so a save with
            // uneven progress still allows play to continue.
            for (int i = 1; i < stageData.Count; i++)
            {
                if (i - 1 < 0)
                    continue;

                if (stageData[i - 1].isClear() && stageData[i].isOpen() == false)
                {
                    stageData[i].SetLevel(0, false);
                }
            }

            // Hides the map on the title scene, then moves there so the UI is rebuilt from the
            // loaded data.
            TitleManager.isShowMap = false;
            MoveTitle();
        }
        else
        {
            Debug.LogWarning("Error reading game: " + status);
        }

        HideProgress();
    }

    /// <summary>
    /// Only logs the outcome, then hides the overlay either way.
    /// </summary>
    public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("Game " + game.Description + " written");
        }
        else
        {
            Debug.LogWarning("Error saving game: " + status);
        }

        HideProgress();
    }
    /// <summary>
    /// Refreshes the saved-game list from the network only. The callback runs after success and
    /// failure alike.
    /// </summary>
    internal void DoFetchAll(Action callback = null)
    {

        PlayGamesPlatform.Instance.SavedGame.FetchAllSavedGames(DataSource.ReadNetworkOnly,
            delegate (SavedGameRequestStatus status, List<ISavedGameMetadata> savedGames)
            {
                if (status == SavedGameRequestStatus.Success)
                {
                }
                if (callback != null)
                    callback();
            });
    }
    #endregion

    /// <summary>
    /// Passes the state on to the registered shadow listener, if any.
    /// </summary>
    public void ShadowSetting(bool state)
    {
        if (ShadowCallback != null)
            ShadowCallback(state);
    }

    #region In-App
    /// <summary>
    /// Shows progress and asks the IAP component to restore. The results arrive in
    /// RestoreAnimalResult, and a failure reaches RestoreFailed.
    /// </summary>
    public void RestoreAnimal()
    {
        if (iapManager != null)
        {
            ShowProgress();
            iapManager.RestoreProducts();
        }
    }

    /// <summary>
    /// For each restored non-consumable, a SKU containing the no-ads SKU turns ads off. Any other
    /// SKU must equal a pet's store id exactly to unlock that pet.
    /// </summary>
    public void RestoreAnimalResult(string[] nonSku, string[] consumeSku)
    {
        if (nonSku != null)
        {
            for (int i = 0; i < nonSku.Length; i++)
            {
                if (NoADsSKU != null && string.IsNullOrEmpty(NoADsSKU.getSKU()) == false && nonSku[i].Contains(NoADsSKU.getSKU()))
                {
                    // No Ads 상품
                    SetNoADs();
                    if (RestoreADsCallback != null)
                        RestoreADsCallback();
                }
                else
                {
                    // A character with no store id is skipped, as is a SKU that matches no character.
                    AnimalData animal = animalData.Find(a => a.iapSKU != null && a.iapSKU.getSKU().Equals(nonSku[i]));
                    if (animal != null)
                        animal.BuyAnimal();
                }
            }
        }
        if (consumeSku != null && consumeSku.Length > 0)
        {
            // Consumable items left over are consumed, and each completion credits its gold pack
            // through RestoreGoldResult; a failed consume credits nothing. The handlers are held
            // once, until every consume has answered.
            restoreConsumeCount = consumeSku.Length;
            // Each handler is removed before it is added, so a repeated restore never attaches a
            // handler twice.
            iapManager.completeIAPCallback -= RestoreGoldResult;
            iapManager.completeIAPCallback += RestoreGoldResult;
            iapManager.failedIAPCallback -= RestoreGoldDone;
            iapManager.failedIAPCallback += RestoreGoldDone;
            iapManager.ConsumeProducts(consumeSku);
        }
        // The overlay is hidden right away; it does not wait for the consumes to answer.
        HideProgress();
    }

    /// <summary>
    /// Credits the first gold pack whose SKU equals the consumed one. A SKU that matches no pack
    /// credits nothing but still counts down.
    /// </summary>
    public void RestoreGoldResult(string sku)
    {
        BuyGoldData nowGold = goldData.Find(a => a.iapSKU.getSKU().Equals(sku));
        if (nowGold != null)
            AddCoin(nowGold.value);
        RestoreGoldDone(sku);
    }

    /// <summary>
    /// With three consumes the count starts at 3, and the third answer, success or failure, removes
    /// both handlers.
    /// </summary>
    public void RestoreGoldDone(string sku)
    {
        // After the last consume answers, later purchases are no longer credited here.
        if (--restoreConsumeCount <= 0)
        {
            iapManager.completeIAPCallback -= RestoreGoldResult;
            iapManager.failedIAPCallback -= RestoreGoldDone;
        }
    }

    /// <summary>
    /// Only the failure tagged "RESTORE" hides the overlay.
    /// </summary>
    public void RestoreFailed(string sku)
    {
        if (sku.Equals("RESTORE"))
            HideProgress();
    }
#endregion

    /// <summary>
    /// cancelTime and cancel are passed on unchanged to specialUI.
    /// </summary>
    public void ShowProgress(float cancelTime = 0, System.Action cancel = null)
    {
        if (specialUI != null)
            specialUI.ShowProgress(cancelTime, cancel);
    }

    public void HideProgress()
    {
        if (specialUI != null)
            specialUI.HideProgress();
    }
    
    /// <summary>
    /// Takes effect only in test mode with a UI present.
    /// </summary>
    public void ShowTest()
    {
        if (isTest && specialUI != null)
            specialUI.ShowTest();
    }

    public void HideTest()
    {
        if (isTest && specialUI != null)
            specialUI.HideTest();
    }

    /// <summary>
    /// Appends to the on-screen log in specialUI, which RestoreStage uses to report the achievement
    /// count.
    /// </summary>
    private void WriteLog(string text)
    {
        if (specialUI != null)
            specialUI.AddLog(text);
    }

    /// <summary>
    /// 완전 초기화하는데 사용한다.
    /// </summary>
    public void ResetStage()
    {
        // Saves stage 0, resets every stage, and reopens the first stage at level 0 so play can
        // start again.
        currentStage = 0;
        PlayerPrefs.SetInt("Current Stage", currentStage);
        PlayerPrefs.Save();
        if (stageData != null)
        {
            for (int i = 0; i < stageData.Count; i++)
            {
                stageData[i].ResetLevel();
                if (i == 0 && stageData[i].level < 0)
                    stageData[i].SetLevel(0, false);
            }
        }
        if (ResetCallback != null)
            ResetCallback();
    }

    public void ResetAnimal()
    {
        // Selects and saves the first pet. ResetStatus and Init then give it status 1 and every
        // other pet 0.
        currentAnimal = 0;
        PlayerPrefs.SetInt("Current Animal", currentAnimal);
        PlayerPrefs.Save();
        if (animalData != null)
        {
            for (int i = 0; i < animalData.Count; i++)
            {
                if (i == 0)
                {
                    animalData[i].ResetStatus(1);
                    animalData[i].Init(1);
                }
                else
                {
                    animalData[i].ResetStatus(0);
                    animalData[i].Init(0);
                }
            }
        }
        if (ResetCallback != null)
            ResetCallback();
    }
    /// <summary>
    /// Sets every stage to its full level count, then tells listeners.
    /// </summary>
    public void ClearALL()
    {
        if (stageData != null)
        {
            for (int i = 0; i < stageData.Count; i++)
            {
                stageData[i].SetLevel(stageData[i].levelCount, false);
            }
        }
        if (ResetCallback != null)
            ResetCallback();
    }
    /// <summary>
    /// stage is a zero-based index into stageData.
    /// </summary>
    public void ClearStage(int stage)
    {
        stageData[stage].SetLevel(stageData[stage].levelCount, false);
        if (ResetCallback != null)
            ResetCallback();
    }

    /// <summary>
    /// 백 그라운드에서 복귀시 호출되는 이벤트
    /// </summary>
    /// <param name="pause">백그라운드일때는 true</param>
    public void OnApplicationPause(bool pause)
    {
        // On resume it clears the badge first, then records that the game is no longer paused.
        if (pause == false)
        {
            // 백 그라운드에서 복귀한 시점
            ClearBadgeNumber();
            this.isPauseGame = pause;
        }
        else
        {
            // 백 그라운드 간 시점
            this.isPauseGame = pause;
        }
    }

    /// <summary>
    /// 게임을 완전 종료하는 시점
    /// </summary>
    public void OnApplicationQuit()
    {
        // Ends the tracking session that Start began.
        Tracker.Instance.EndSession();
    }

    /// <summary>
    /// 뱃지 넘버를 지우는 역할을 함
    /// </summary>
    public void ClearBadgeNumber()
    {
    }

    /// <summary>
    /// 몇가지 옵션을 통해 사운드 플레이 bgm만
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="volume"></param>
    public static void PlaySound(AudioClip clip, float volume)
    {
        if (Instance != null)
        {
            if (instance.audioSource == null)
            {
                instance.audioSource = instance.gameObject.AddComponent<AudioSource>();
            }

            if (instance.audioSource.clip != null)
            {
                if (instance.audioSource.clip.Equals(clip))
                    return;
                else
                    Debug.Log("Change Audio");
            }
            instance.audioSource.Stop();
            instance.audioSource.volume = volume;
            instance.audioSource.clip = clip;
            instance.audioSource.loop = true;
            instance.audioSource.Play();
        }
    }

    /// <summary>
    /// Creates the source if it is missing, so pausing before any music has played does not fail.
    /// </summary>
    public static void PauseSound()
    {
        if (Instance != null)
        {
            if (instance.audioSource == null)
            {
                instance.audioSource = instance.gameObject.AddComponent<AudioSource>();
            }

            instance.audioSource.Pause();
        }
    }

    /// <summary>
    /// Calls Play only when the source is not already playing.
    /// </summary>
    public static void ResumeSound()
    {
        if (Instance != null)
        {
            if (instance.audioSource == null)
            {
                instance.audioSource = instance.gameObject.AddComponent<AudioSource>();
            }

            if (instance.audioSource.isPlaying == false)
            {
                instance.audioSource.Play();
            }
        }
    }
}
