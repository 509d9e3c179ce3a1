/*
 * One stage entry in the stage menu: Init loads the stage's data (stageIndex is 1-based, data
 * slots 0-based), works out its lock state, fills its labels and joins the parent's ToggleGroup.
 * While enabled it listens to static GameManager callbacks, and open, hidden-stage, select or
 * restore events that match its index rebuild it through ChangeResult. Taps arrive through
 * ChangeToggle, which either switches the current stage or asks GameManager to open a stage whose
 * previous stage is cleared. While unlocked and not cleared, a coroutine replays a hint animation
 * after a random delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StageButton : MonoBehaviour, ISelectHandler
{
    [SerializeField]
    public Text textName;           //!< 스테이지 이름 텍스트
    [SerializeField]
    public Text textStageNumber;    //!< 스테이지 번호 텍스트
    [SerializeField]
    public Text textState;      //!< 스테이지 상태 텍스트
    [SerializeField]
    public Text textPrecentage; //!< 스테이지 달성률 텍스트
    [SerializeField]
    public Image imageStage;    //!< 스테이지 이미지
    [SerializeField]
    public Animation nonclearAnimation;     //!< 미완료 애니메이션
    [SerializeField]
    public Animator FlowerPopup;
    [SerializeField]
    public float minDelay = 0;      //!< 시작 지연 최소 시간
    [SerializeField]
    public float maxDelay = 1;      //!< 시작 지연 최대 시간

    [SerializeField]
    public GameObject LockCover; //!< 고무패킹
    [SerializeField]
    public GameObject HiddenStage;  //!< 히든 스테이지 안내
    [SerializeField]
    public Image LockIcon;
    [SerializeField]
    public Sprite LockedIcon;
    [SerializeField]
    public Sprite UnlockIcon;
    [SerializeField]
    public bool isUpperName;

    private Toggle toggle;          //!< Toggle 버튼
    private ToggleGroup toggleGroup;    //!< Toggle 집단

    /// <summary>
    /// Lets a second on report for an already selected button be treated as an unlock request in
    /// ChangeToggle.
    /// </summary>
    private bool isSelected = false;    //!< 선택 여부
    private bool isLock = false;        //!< 잠금 여부
    /// <summary>
    /// On state given to the toggle by InitToggle; set from Init and from matching hidden-stage or
    /// select callbacks.
    /// </summary>
    private bool selected = false;      //!< 선택 토글
    /// <summary>
    /// True when this stage is locked but its previous stage is cleared, as worked out by
    /// CheckLock.
    /// </summary>
    private bool isAvailUnlock = false;
    /// <summary>
    /// Keeps two NonclearAnimation loops from running at once.
    /// </summary>
    private bool isAnimation = false;

    /// <summary>
    /// Stays -1 until Init finds stage data for the index.
    /// </summary>
    private int stageIndex = -1;        //!< 현재 스테이지 번호
    private StageData stageData;    //!< 스테이지 데이터
    private Sprite image;       //!< 스테이지 회화
    private StageMenu stageMenu;

    public int StageIndex
    {
        get
        {
            return stageIndex;
        }
    }

    /// <summary>
    /// Static, so one pending unlock on any stage button makes ChangeToggle ignore every button
    /// until ChangeResult clears it.
    /// </summary>
    private static bool isAction = false;

    /**
     * @brief 이벤트 설정
    */
    private void OnEnable()
    {
        if (Localization.Instance != null)
        {
            Localization.Instance.localizingAction += UpdateName;
        }

        // Each subscription here has a matching removal in OnDisable, so inactive buttons stop
        // reacting to these static events.
        GameManager.OpenStageCallback += OpenStage;
        GameManager.RestoreADsCallback += CheckLock;
        GameManager.HiddenStageCallback += HiddenStageCheck;
        GameManager.StageSelectCallback += SelectStage;
    }

    /**
     * @brief 이벤트 해지
    */
    private void OnDisable()
    {
        if (Localization.Instance != null)
        {
            Localization.Instance.localizingAction -= UpdateName;
        }

        GameManager.OpenStageCallback -= OpenStage;
        GameManager.RestoreADsCallback -= CheckLock;
        GameManager.HiddenStageCallback -= HiddenStageCheck;
        GameManager.StageSelectCallback -= SelectStage;

        // Going inactive stops the not-cleared animation's coroutine, so it no longer runs.
        isAnimation = false;
    }

    /**
     * @brief 초기화
    */
    private void Start()
    {
        // Init must run before the first frame, since stageData is read here; ChangeResult also
        // calls this to restart the hint animation.
        if (isLock == false && stageData.isClear() == false)
        {
            StartCoroutine("NonclearAnimation");
        }
    }

    /**
     * @brief 생성 및 초기화
     * @param[in]   매개변수
    */
    public void Init(int index, Sprite imageSprite, StageMenu menu, bool selected = false)
    {
        // Stage 1 reads data slot 0; when no data is found, nothing else is set and stageIndex
        // stays -1.
        stageData = GameManager.Instance.GetStageData(index - 1);
        if (stageData != null)
        {
            stageIndex = index;
            image = imageSprite;
            stageMenu = menu;

            this.selected = selected;

            // isLock must be settled before InitUI and InitToggle, which both read it.
            CheckLock();

            InitUI();
            InitToggle();
        }
    }

    /**
     * @brief UI 초기화
    */
    private void InitUI()
    {
        UpdateName();

        // 스테이지 번호
        if (stageIndex > -1 && textStageNumber != null)
        {
            textStageNumber.text = stageIndex.ToString();
        }

        // 스테이지 정보
        if (isLock == false)
        {
            // An unfinished stage shows TOP with its progress, e.g. level 3 of 10 shows 3/10; only
            // a fully cleared stage shows CLEARED with no progress.
            if (stageData.isAllLevelClear() == false || stageData.level < stageData.levelCount)
            {
                // 이어서 하기
                if (textState != null)
                {
                    textState.text = "TOP";             
                    textState.alignment = TextAnchor.MiddleLeft;
                    textState.gameObject.SetActive(true);
                }
                if (textPrecentage != null)
                {
                    textPrecentage.text = string.Format("{0}/{1}", stageData.level, stageData.levelCount);
                    textPrecentage.gameObject.SetActive(true);
                                        
                }
            }
            else
            {
                if (textState != null)
                {
                    textState.text = "CLEARED";
                    textState.alignment = TextAnchor.MiddleCenter;
                    textState.gameObject.SetActive(true);
                }
                if (textPrecentage != null)
                {
                    textPrecentage.text = string.Empty;
                    textPrecentage.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (textState != null)
            {
                textState.text = string.Empty;
                textState.gameObject.SetActive(false);
            }

            if (textPrecentage != null)
            {
                textPrecentage.text = string.Empty;
                textPrecentage.gameObject.SetActive(false);
            }
        }

        // 이미지
        if (image != null && imageStage != null)
        {
            imageStage.sprite = image;
        }

        if (GameManager.Instance != null)
        {
            // Passing false only shows or hides the hidden-stage marker for stage GetHiddenStage()
            // + 1, without selecting or opening anything.
            HiddenStageCheck(GameManager.Instance.GetHiddenStage() + 1, false);
        }
    }

    /**
     * @brief 화면 이름 갱신
    */
    private void UpdateName()
    {
        if (textName != null)
        {
            // Falls back to the raw stage name when there is no localization code.
            string name = string.IsNullOrEmpty(stageData.nameCode) ? stageData.name : Localization.Instance.Get(stageData.nameCode);

            textName.font = Localization.Instance.GetFont();
            textName.text = isUpperName ? name.ToUpper() : name;
        }
    }

    /**
     * @brief 스테이지 열기
     * @param[in]	openIndex	열린 스테이지 인덱스
    */
    private void OpenStage(int openIndex)
    {
        if (stageIndex == openIndex)
        {
            ChangeResult();
        }
    }

    /**
     * @brief 히든 스테이지 확인
    */
    private void HiddenStageCheck(int stage, bool isChange)
    {
        // Every subscribed button gets this call; the matching one shows its marker and all the
        // others hide theirs.
        if (stage == stageIndex)
        {
            if (this.HiddenStage != null)
            {
                this.HiddenStage.SetActive(true);
            }

            // With isChange the hidden stage also becomes the selected one, is rebuilt and plays
            // the flower popup.
            if (isChange == true)
            {
                selected = isChange;
                ChangeResult();

                ShowFlowerPopup();
            }
            Debug.Log(string.Format("Stage {0}, StageIndex {1}", stage, stageIndex));
        }
        else
        {
            if (this.HiddenStage != null)
            {
                this.HiddenStage.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only a true isChange for this exact stage selects it; every other call leaves the button
    /// untouched, markers included.
    /// </summary>
    private void SelectStage(int stage, bool isChange)
    {
        if (stage == stageIndex && isChange)
        {
            selected = isChange;
            ChangeResult();
        }
    }


    /**
     * @brief 토글 초기화
    */
    private void InitToggle()
    {
        if (toggle == null)
        {
            toggle = GetComponent<Toggle>();
        }

        if(toggle != null)
        {
            // The parent's ToggleGroup keeps only one stage button on; the checkmark graphic is
            // hidden while the stage is locked.
            toggleGroup = transform.parent.GetComponent<ToggleGroup>();

            toggle.group = toggleGroup;
            toggle.isOn = selected;
            toggle.graphic.enabled = !isLock;
        }
    }

    /**
     * @brief 미클리어 시, 애니메이션 재생
    */
    private IEnumerator NonclearAnimation()
    {
        if (isAnimation)
        {
            yield break;
        }

        isAnimation = true;

        // A random wait between minDelay and maxDelay keeps the buttons from all playing at the
        // same moment.
        yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));

        if (nonclearAnimation != null)
        {
            nonclearAnimation.gameObject.SetActive(true);

            // Polls once per frame until the Animation component finishes.
            while (nonclearAnimation.isPlaying)
            {
                yield return null;
            }

            nonclearAnimation.gameObject.SetActive(false);
        }

        yield return null;

        isAnimation = false;

        // Restarts itself while the stage stays unlocked and below its level count; isAnimation
        // was cleared just above so the new run passes the guard.
        if (isLock == false && stageData.level < stageData.levelCount)
        {
            StartCoroutine("NonclearAnimation");
        }
    }

    /**
     * @brief 잠금 연출
    */
    void CheckLock()
    {
        //잠금해제 체크 및 체크해제 연출
        isLock = !stageData.isOpen();

        // 이전 스테이지
        StageData previousStageData = GameManager.Instance.GetStageData(stageIndex - 2);
        // The previous stage lives at slot stageIndex - 2, e.g. stage 3 checks slot 1; when no
        // previous data is returned, isAvailUnlock stays false.
        if (previousStageData != null)
        {
            // 이전 스테이지 클리어 and 광고 제거 적용
            if (previousStageData.isClear() == true && isLock == true && GameManager.Instance.IsNoADs == true)
            {
                // 스테이지 별 모으기를 초기화
                if (stageData.level < 0)
                {
                    // With ads removed, a locked stage after a cleared one unlocks directly, and a
                    // negative level is raised to 0 first.
                    stageData.SetLevel(0);
                }

                // Because isLock is now false, isAvailUnlock below also ends false, so no open
                // request is sent.
                isLock = false;
            }

            // 이전 스테이지 클리어
            isAvailUnlock = (isLock == true && previousStageData.isClear() == true) ? true : false;
        }
        else
        {
            isAvailUnlock = false;
        }

        if (isAvailUnlock == true)
        {
            // Opens slot stageIndex - 1 through GameManager with ChangeResult as the completion
            // callback, then treats the stage as unlocked right away.
            GameManager.Instance.OpenStage(stageIndex - 1, ChangeResult);
            isLock = false;
        }


        if (LockCover != null)
        {
            // Cover and lock icon follow isLock; the icon's sprite and Unlock animator flag follow
            // isAvailUnlock.
            LockCover.SetActive(isLock);
        }

        if (LockIcon != null)
        {
            LockIcon.gameObject.SetActive(isLock);
            if (isAvailUnlock == false)
                LockIcon.sprite = LockedIcon;
            else
                LockIcon.sprite = UnlockIcon;
            Animator unlockAnim = LockIcon.GetComponent<Animator>();
            if (unlockAnim != null)
                unlockAnim.SetBool("Unlock", isAvailUnlock);

        }
    }

    /**
     * @brief 선택
    */
    private void OnSelect()
    {
        Debug.Log("Select");
        isSelected = true;
    }


    /**
     * @brief 스테이지 변경 버튼의 토글 설정
     * @param[in]	value	선택여부
    */
    public void ChangeToggle(bool value)
    {
        if (isAction)
        {
            return;
        }

        // A repeated on for the selected button only acts when the stage can be unlocked, setting
        // the static guard before opening it; otherwise it is ignored, a first on switches the
        // current stage, and off only clears the flag.
        if (isSelected == true && value == true)
        {
            if (isAvailUnlock)
            {
                isAction = true;
                GameManager.Instance.OpenStage(stageIndex - 1, ChangeResult);
            }
            else
            {
                return;
            }
        }
        else
        {
            if (value)
            {
                isSelected = true;
                GameManager.Instance.ChangeStage(stageIndex);
            }
            else
            {
                isSelected = false;
            }
        }
    }

    /**
     * @brief TV환경에서 표시 처리
    */
    public void OnSelect(BaseEventData eventData)
    {
        // On TV, gaining event-system selection scrolls the menu to this stage without changing
        // isSelected.
        if (GameManager.Instance.isTV && stageMenu != null)
        {
            stageMenu.InitScroll(stageIndex);
        }
    }

    public void ShowFlowerPopup()
    {
        if (FlowerPopup != null)
        {
            FlowerPopup.Play("Flower_info");
        }
    }

    /**
     * @brief 스테이지 열기 완료 시, 처리 함수
    */
    private void ChangeResult()
    {
        // Clears the static guard first so all buttons take input again, then marks this one
        // selected and unlocked and rebuilds it in the same order as Init.
        isAction = false;

        isSelected = true;      // 선택 갱신
        selected = true;
        isLock = false;

        GameManager.Instance.ChangeStage(stageIndex);   // 스테이지 선택

        CheckLock();            // 잠금해제 체크

        InitUI();               // UI 초기화
        InitToggle();           // 토글버튼 초기화

        // Restarts the hint animation when the stage is still not cleared; isAnimation prevents a
        // second loop.
        Start();
    }

}
