/*
 * One level button within a stage: Init stores the stage, level, star status and flags, and
 * ChangeUI turns them into the toggle state, button sprite, labels, star image and flower icon, at
 * Start or at once when refresh is set. Select handles a two-step tap: the first selection stores
 * GameManager.currentLevel, or -1 when the level is out of reach, and arms isReady; a second
 * selection while armed calls PlayGame. PlayGame starts the game only when currentLevel is
 * positive, and from then on isAction makes this item ignore further taps.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageLevelItemUI : MonoBehaviour
{
    public Text levelText;          //!< 단계 표시
    public Text testStarCount;      //!< 테스트 합격 별 개수
    public Image buttonImage;       //!< 버튼 이미지
    public Image starImage;         //!< 별 개수 이미지
    public GameObject flowerIcon;   //!< 꽃 아이콘
    public GameObject selectCover;   //!< 선택 커버

    public Sprite normalButtonSprite;       //!< 일반 버튼 이미지
    public Sprite clearButtonSprite;        //!< 클리어한 버튼 이미지
    public Sprite lockButtonSprite;         //!< 잠금 버튼 이미지
    public Sprite selectedButtonSprite;     //!< 선택된 버튼 이미지

    public Sprite[] starCountSprites;       //!< 별 개수별 이미지 리스트

    /// <summary>
    /// Level number shown on the button and copied to currentLevel when the level is reachable.
    /// </summary>
    private int Level = -1;         //!< 단계
    private int Stage = -1;         //!< 스테이지
    /// <summary>
    /// Count shown in testStarCount and also the index into starCountSprites; a negative value
    /// hides the star image.
    /// </summary>
    private int Status = -1;
    
    private bool isLock = false;    //!< 잠금 여부
    private bool isClear = false;   //!< 클리어 여부
    private bool isSelected = false;//!< 선택 여부
    private bool isFlower = false;  //!< 꽃 여부
    /// <summary>
    /// Armed by Select(true); another Select(true) while armed starts play, and Init or a deselect
    /// disarms it.
    /// </summary>
    private bool isReady = false;   //!< 준비 여부
    /// <summary>
    /// Per item, unlike the static flag on stage buttons; set once play starts and never cleared
    /// here.
    /// </summary>
    private bool isAction = false;

    private Toggle toggle;  //!< Toggle 버튼
    private ToggleGroup toggleGroup;    //!< Toggle 그룹

    private Shadow levelTextShadow;     //!< 단계 텍스트 상단 그림자
    private Outline levelTextOutline;   //!< 단계 텍스트 아웃라인


    /**
     * @brief 생성 및 초기화
     * @param[in]   stage   스테이지 번호
     * @param[in]   level   단계
     * @param[in]   status  토글 항목 상태
     * @param[in]   locked  잠금 여부
     * @param[in]   cleared 클리어 여부
     * @param[in]   selected    선택 여부
     * @param[in]   flower  꽃 표시 여부
     * @param[in]   group   토글 그룹
     * @param[in]   refresh 새로고침 여부
    */
    public void Init(int stage, int level, int status, bool locked, bool cleared, bool selected, bool flower, ToggleGroup group, bool refresh = false)
    {
        // A rebuilt item needs two selections again before it plays.
        isReady = false;

        Stage = stage;
        Level = level;
        Status = status;
        isLock = locked;
        isClear = cleared;
        isSelected = selected;
        isFlower = flower;

        toggleGroup = group;

        // Refresh applies the state at once; before Start has run the toggle and text effects are
        // still unset, so only images and labels change, and Start applies everything again.
        if (refresh)
        {
            Refresh();
        }
    }

    /**
     * @brief 초기화
    */
    private void Start()
    {
        if (toggle == null)
        {
            toggle = GetComponent(typeof(Toggle)) as Toggle;
        }

        if (levelText != null)
        {
            levelTextShadow = levelText.GetComponent<Shadow>();
            levelTextOutline = levelText.GetComponent<Outline>();
        }

        if(toggle != null)
        {
            // The group from the latest Init before Start is assigned here; a later Init alone
            // does not reassign it.
            toggle.group = toggleGroup;
        }

        ChangeUI();
    }
    
    /**
     * @brief UI 변경
    */
    private void ChangeUI()
    {
        // 잠금 설정
        if (toggle != null)
        {
            // Only an unlocked, selected item is on, and locked items cannot be toggled.
            toggle.isOn = (isLock == false && isSelected == true ? true : false);
            toggle.interactable = isLock == false;
        }

        // 버튼 가이드
        if (buttonImage != null)
        {
            // Sprite priority is selected (if unlocked), then locked, then not cleared, then
            // cleared; e.g. a cleared, unselected item gets clearButtonSprite.
            if (isLock == false && isSelected)
            {
                if (selectedButtonSprite != null)
                {
                    buttonImage.sprite = selectedButtonSprite;
                }
            }
            else if (isLock)
            {
                if (lockButtonSprite != null)
                {
                    buttonImage.sprite = lockButtonSprite;
                }
            }
            else if (isClear == false)
            {
                if (normalButtonSprite != null)
                {
                    buttonImage.sprite = normalButtonSprite;
                }
            }
            else
            {
                if (clearButtonSprite != null)
                {
                    buttonImage.sprite = clearButtonSprite;
                }
            }
        }

        // 레벨 및 합격 개수
        if (isLock)
        {
            if (levelText != null)
            {
                levelText.text = string.Empty;
                levelText.gameObject.SetActive(false);
            }
            if (testStarCount != null)
            {
                testStarCount.text = string.Empty;
                testStarCount.gameObject.SetActive(false);
            }

            if (starImage != null)
            {
                starImage.gameObject.SetActive(false);
            }
        }
        else
        {
            if (levelText != null)
            {
                levelText.text = Level.ToString();
                levelText.gameObject.SetActive(true);
            }

            if (testStarCount != null)
            {
                // Only positive counts are shown, so Status 0 hides the text.
                if (Status > 0)
                {
                    testStarCount.text = Status.ToString();
                    testStarCount.gameObject.SetActive(true);
                }
                else
                {
                    testStarCount.text = string.Empty;
                    testStarCount.gameObject.SetActive(false);
                }
            }

            if (starImage != null)
            {
                // Status picks the sprite directly, e.g. Status 2 shows starCountSprites[2], so it
                // must be below the array length; an uncleared level or negative Status hides the
                // star.
                if (isClear == false || Status < 0)
                {
                    starImage.gameObject.SetActive(false);
                }
                else if (starCountSprites[Status] != null)
                {
                    starImage.sprite = starCountSprites[Status];
                    starImage.gameObject.SetActive(true);
                }
                else
                {
                    starImage.gameObject.SetActive(false);
                }
            }
        }

        // 꽃
        if (flowerIcon != null)
        {
            flowerIcon.SetActive(isFlower);
        }
    }

    /**
     * @brief 새로고침
    */
    private void Refresh()
    {
        ChangeUI();
    }


    /**
     * @brief 화면에서 숨기기
    */
    private void Hide()
    {
        if (toggle != null)
        {
            toggle.isOn = false;
        }

        if (buttonImage != null)
        {
            if (isLock)
            {
                if (lockButtonSprite != null)
                {
                    buttonImage.sprite = lockButtonSprite;
                }
            }
            else if (isClear == false)
            {
                if (normalButtonSprite != null)
                {
                    buttonImage.sprite = normalButtonSprite;
                }
            }
            else
            {
                if (clearButtonSprite != null)
                {
                    buttonImage.sprite = clearButtonSprite;
                }
            }
        }

        if (levelText != null)
        {
            levelText.text = string.Empty;
            levelText.gameObject.SetActive(false);
        }
    }

    /**
     * @brief 단계 선택 토글
     * @param[in]   isSelect    선택 여부
    */
    public void Select(bool isSelect)
    {
        // After play has started, selection changes are ignored entirely.
        if (isAction)
        {
            return;
        }

        isSelected = isSelect;

        if (isSelect)
        {
            // The second selection starts play and returns before any visuals change.
            if (isReady)
            {
                PlayGame();
                return;
            }
            else
            {
                // Level -1 for the stage yields -1; otherwise this level is reachable when the
                // stage's saved level is at least 10 or at least Level - 1, e.g. saved level 4
                // allows Levels up to 5, and anything else stores -1, which PlayGame rejects.
                if(GameManager.Instance.GetStageData(Stage).level != -1)
                {
                    if (GameManager.Instance.GetStageData(Stage).level >= 10 ||
                        GameManager.Instance.GetStageData(Stage).level >= Level - 1)
                    {
                        GameManager.Instance.currentLevel = Level;
                    }
                    else
                    {
                        GameManager.Instance.currentLevel = -1;
                    }
                }
                else
                {
                    GameManager.Instance.currentLevel = -1;
                }
            }
        }

        // Deselecting disarms the item, so play again needs two selections.
        isReady = isSelect;
        
        // 버튼 가이드
        if (buttonImage != null)
        {
            // Same sprite priority as ChangeUI, but using the new selection state.
            if (isLock == false && isSelect)
            {
                if (selectedButtonSprite != null)
                {
                    buttonImage.sprite = selectedButtonSprite;
                }
            }
            else if (isLock)
            {
                if (lockButtonSprite != null)
                {
                    buttonImage.sprite = lockButtonSprite;
                }
            }
            else if (isClear == false)
            {
                if (normalButtonSprite != null)
                {
                    buttonImage.sprite = normalButtonSprite;
                }
            }
            else
            {
                if (clearButtonSprite != null)
                {
                    buttonImage.sprite = clearButtonSprite;
                }
            }
        }

        // 그림자, 아웃라인
        if(selectCover != null)
        {
            // Cover, shadow and outline are on only while selected; shadow and outline stay null
            // until Start has run.
            selectCover.SetActive(isSelect);
        }
        if(levelTextShadow != null)
        {
            levelTextShadow.enabled = isSelect;
        }
        if(levelTextOutline != null)
        {
            levelTextOutline.enabled = isSelect;
        }
    }

    /**
     * @brief 싱글모드 선택
    */
    public void PlayGame()
    {
        if (isAction)
        {
            return;
        }

        // currentLevel lives on GameManager, so this uses whichever item set it last; -1 or 0 only
        // logs.
        if (GameManager.Instance.currentLevel > 0)
        {
            isAction = true;
            GameManager.Instance.PlayGame();
        }

        Debug.Log(string.Format("<color=#ff0000>Play</color> -> {0}", name));
    }
}
