/*
 * Runs one play session: it builds the background and the level objects for the current stage and
 * level, spawns the player animal on the level's waypoints, and advances, restarts or ends play
 * when the UI, player and level objects call in. Start or the GameManager stage callback sets the
 * stage and calls Init, which clears the previous level and runs InitBackground, then InitStage.
 * The player comes separately from InitPlayer once waypoints exist. Outside preview, a stage's
 * levels are instantiated once into a pool and switched by activation, and only a restart reloads
 * that pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StageManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; StarInfo reaches the manager through it, and the last
    /// manager to wake replaces any earlier one.
    /// </summary>
    public static StageManager Instance = null;

    /// <summary>
    /// One-based stage number; stages[currentStage - 1] supplies fog, light and background, and it
    /// names the Resources folder, e.g. 3 loads from Prefabs/Stages/3/.
    /// </summary>
    public int currentStage = 1;
    /// <summary>
    /// One-based level outside preview, indexing loadLevel at currentLevel - 1; preview sets it to
    /// 0, so a preview of stage 3 loads Stage_3_0.
    /// </summary>
    public int currentLevel = 1;
    public int currentAnimal = 0;

    /// <summary>
    /// Indexed by currentStage - 1, so it needs an entry for every stage that can be selected.
    /// </summary>
    public List<Stage> stages = new List<Stage>();

    public Light gameLight;
    public Animator cameraAnimator;
    public HiddenAnimalUI hiddenAnimalUI;
    public OpenStageUI openStageUI;

    public AudioClip hiddenSound;

    /// <summary>
    /// Set by the hidden-level choice; InitStage then activates hiddenLevel and clears it, and
    /// while it is set InitBackground plays hiddenSound instead of the background's own sound.
    /// </summary>
    private bool isHidden = false;

    public float hiddenVolume = 0.7f;

    /// <summary>
    /// Preview rebuilds stage and background from scratch each time and skips play counts, hidden
    /// levels and the level pool.
    /// </summary>
    public bool isPreview = false;

    public bool isGameOver { get; set; }

    /// <summary>
    /// Level currently in play; outside preview it points into loadLevel or at hiddenLevel rather
    /// than owning a separate copy.
    /// </summary>
    private GameObject stage;

    private GameObject player;

    private GameObject background;

    private List<Transform> wayPoints;

    /// <summary>
    /// Set when the last allowed level is finished; passed to the result screen, and it makes
    /// GameOver respawn the player.
    /// </summary>
    private bool isLast = false;
    /// <summary>
    /// True once a player is spawned; InitPlayer does nothing while it is set, so each path that
    /// wants a new player clears it first.
    /// </summary>
    private bool isPlayer = false;
    /// <summary>
    /// Set by Restart's callback so the next Init destroys and reloads the level pool instead of
    /// reusing it.
    /// </summary>
    private bool isRestart = false;

    private bool isRecord = false;

    private int reviveCount = 0;

    /// <summary>
    /// Index stored by GetHidden; -1 means none, and values above 0 make GameOver show the
    /// hidden-animal UI first.
    /// </summary>
    private int hiddenAnimal = -1;

    private int starCount = 0;

    /// <summary>
    /// Receives a delay in seconds and a completion callback when recording is off; DieEffect
    /// passes 0.8 with an empty callback.
    /// </summary>
    public Action<float, System.Action> captuerAction;

    /// <summary>
    /// Zero-based level that gets the hidden flag in StageInfo.Init, or -1 for none.
    /// </summary>
    private int hiddenIndex = -1;

    /// <summary>
    /// Pool of levels indexed by currentLevel - 1, kept inactive until selected; null until
    /// InitStage builds it and again after a restart destroys it.
    /// </summary>
    private GameObject[] loadLevel;
    private GameObject hiddenLevel;

    private PlayerInfo playerInfo;
    private StageData stageData;

    private void Awake()
    {
        Instance = this;

        // These handlers are removed again in OnDestroy, so a destroyed manager stays off the
        // static GameManager callbacks.
        GameManager.ChangeStageCallback += ChangeStage;
        GameManager.ChangeAnimalCallback += ChangeAnimal;
        GameManager.ShadowCallback += ShadowSetting;
    }

    private void OnDestroy()
    {
        Instance = null;

        GameManager.ChangeStageCallback -= ChangeStage;
        GameManager.ChangeAnimalCallback -= ChangeAnimal;
        GameManager.ShadowCallback -= ShadowSetting;
        stages = null;
        gameLight = null;
        cameraAnimator = null;
        hiddenAnimalUI = null;
        stage = null;
        player = null;
        background = null;

        playerInfo = null;
        wayPoints = null;

        // Destroys the mesh of every MeshFilter found in the scene, not only those under this
        // manager.
        MeshFilter[] meshFilters = FindObjectsOfType<MeshFilter>();
        if (meshFilters != null)
        {
            for (int i = 0; i < meshFilters.Length; i++)
            {
                Destroy(meshFilters[i].mesh);
                meshFilters[i].mesh = null;
            }
            meshFilters = null;
        }
    }

    private void Start()
    {
        reviveCount = 0;

        if (GameManager.Instance != null)
        {
            currentAnimal = GameManager.Instance.GetAnimalIndex();
        }
  
        // Without a GameManager the field defaults, stage 1 and level 1, are used directly; with
        // one, ChangeStage first reads the stage, level and stage data.
        if (!isPreview)
        {
            if (GameManager.Instance != null)
            {
                ChangeStage(GameManager.Instance.GetStageIndex());
            }
            else
            {
                isLast = false;
                Init();
            }
     
            if (GameManager.Instance != null)
            {
                GameManager.Instance.AddPlayCount();
            }
        }

        StartRecord();

        // The argument is true unless ShadowEffect is stored as 1; a missing key reads as 0 and
        // gives true.
        ShadowSetting(PlayerPrefs.GetInt("ShadowEffect", 0) != 1);
    }

    void ChangeAnimal(int index)
    {
        currentAnimal = index;

        // Respawns only in preview and only if a player was already shown; otherwise the new index
        // takes effect at the next InitPlayer.
        if(isPlayer && isPreview)
        {
            isPlayer = false;
            InitPlayer();
        }
    }

    private void ChangeStage(int stage)
    {
        // The argument is zero-based, e.g. 2 becomes currentStage 3.
        currentStage = stage + 1;

        if (isPreview)
        {
            currentLevel = 0;
        }
        else
        {
            if (GameManager.Instance != null)
            {
                currentLevel = GameManager.Instance.GetLevelIndex();
                // stageData decides whether the whole stage is pooled and how many levels exist;
                // when it stays null a single level is loaded and the level-limit checks are
                // skipped.
                stageData = GameManager.Instance.GetStageData();
            }
            else
            {
                currentLevel = 1;
            }
        }

        isPlayer = false;
        isLast = false;
        Init();
    }

    /// <summary>
    /// Prepares the current level in one of three ways: preview destroys and rebuilds at once,
    /// normal play hides the active level and reuses the pool, and a restart destroys the pool and
    /// rebuilds it 0.3 seconds later.
    /// </summary>
    private void Init()
    {
        starCount = 0;

        if (GameUI.Instance != null)
        {
            GameUI.Instance.ChangeStar(starCount);
        }

        if (player != null)
        {
            Destroy(player);
        }

        if (isPreview)
        {
            if (stage != null)
            {
                DestroyImmediate(stage);
            }
            if (background != null)
            {
                DestroyImmediate(background);
            }
            InitGame();
        }
        else
        {
            if (!isRestart)
            {
      
                if (stage != null)
                {
                    // Only deactivated; the level stays in loadLevel and can be activated again
                    // later.
                    stage.SetActive(false);
                }
                InitGame();
            }
            else
            {
                // Cleared first so that stage never refers to a pooled level that is destroyed
                // just below while the reload is pending.
                stage = null;

                if (loadLevel != null)
                {
                    // Levels passed since the load fill lower slots too, so every slot is checked.
                    for (int i = 0; i < loadLevel.Length; i++)
                    {
                        if (loadLevel[i] != null)
                        {
                            DestroyImmediate(loadLevel[i]);
                            loadLevel[i] = null;
                        }
                    }
                    loadLevel = null;
                }

                if (hiddenLevel != null)
                {
                    DestroyImmediate(hiddenLevel);
                    hiddenLevel = null;
                }

                System.GC.Collect();

                isRestart = false;
                // Invoke names the method as a string, so renaming InitGame would stop the delayed
                // reload without a compile error.
                Invoke("InitGame", 0.3f);
            }
        }
    }

    private void InitGame()
    {
        // Neither step spawns a player; that comes from a later InitPlayer call.
        InitBackground();
        InitStage();
    }

    private void InitBackground()
    {
        if (isPreview)
        {
            if (background != null)
            {
                DestroyImmediate(background);
            }
        }
        else
        {
            // An existing background is reused outside preview: only its sound plays again, and
            // the return skips fog, light and instantiation, so those are set once per manager.
            if (background != null)
            {
                if (!isHidden)
                {
                    PlayAudio playAudio = background.GetComponent<PlayAudio>();
                    if (playAudio != null)
                    {
                        playAudio.PlaySound();
                    }
                }
                else
                {
                    if (hiddenSound != null)
                    {
                        GameManager.PlaySound(hiddenSound, hiddenVolume);
                    }
                }

                return;
            }
        }

        RenderSettings.fogColor = stages[currentStage - 1].fogColor;
        if (gameLight != null)
        {
            gameLight.intensity = stages[currentStage - 1].lightIntensity;
        }

        if (stages[currentStage - 1].background != null)
        {
            background = Instantiate(stages[currentStage - 1].background) as GameObject;
            background.transform.SetParent(this.transform, false);
            background.name = "Background";
        }
    }

    private void InitStage()
    {
        GameObject obj = null;

        if (!isPreview)
        {
            if (GameUI.Instance != null)
            {
                GameUI.Instance.pauseButton.SetActive(true);
            }

            if (GameManager.Instance != null)
            {
                if (GameManager.Instance.GetHiddenStage() == currentStage - 1)
                {
                    // A stored Hidden Level wins; otherwise Random.Range gives 0 to 19, and
                    // because the pick is not saved here it can change on each call.
                    hiddenIndex = PlayerPrefs.GetInt("Hidden Level", UnityEngine.Random.Range(0, 20));
                    Debug.Log("Hidden Level : " + hiddenIndex);
                }
                else
                {
                    hiddenIndex = -1;
                }
            }

            // Built once per stage and kept across level changes; only a restart sets it back to
            // null.
            if (loadLevel == null)
            {
                if (stageData != null)
                {
                    loadLevel = new GameObject[stageData.levelCount];

                    // Slots below currentLevel - 1 stay null; e.g. starting at level 4 of 20 fills
                    // slots 3 to 19.
                    for (int i = currentLevel - 1; i < loadLevel.Length; i++)
                    {
                        // e.g. stage 2, slot 0 loads Prefabs/Stages/2/Stage_2_1.
                        obj = Resources.Load(string.Format("Prefabs/Stages/{0}/Stage_{0}_{1}", currentStage, i + 1)) as GameObject;

                        // The prefab is deactivated before instantiation, so each copy starts
                        // inactive until it is selected.
                        obj.SetActive(false);
                        loadLevel[i] = Instantiate(obj) as GameObject;
                        loadLevel[i].transform.SetParent(this.transform, false);
                        loadLevel[i].name = string.Format("Stage_{0}", i + 1);
                        obj = null;
                    }

                    obj = Resources.Load(string.Format("Prefabs/Stages/{0}/Stage_{0}_hidden", currentStage)) as GameObject;

                    // Optional; a stage without a Stage_{stage}_hidden prefab leaves hiddenLevel
                    // null.
                    if (obj != null)
                    {
                        obj.SetActive(false);
                        hiddenLevel = Instantiate(obj) as GameObject;
                        hiddenLevel.transform.SetParent(this.transform, false);
                        hiddenLevel.name = "Stage_Hidden";
                        obj = null;
                    }
                }
                else
                {
                    // Without stage data only the current level is loaded, and selection below
                    // always uses slot 0.
                    loadLevel = new GameObject[1];

                    obj = Resources.Load(string.Format("Prefabs/Stages/{0}/Stage_{0}_{1}", currentStage, currentLevel)) as GameObject;

                    obj.SetActive(false);
                    loadLevel[0] = Instantiate(obj) as GameObject;
                    loadLevel[0].transform.SetParent(this.transform, false);
                    loadLevel[0].name = string.Format("Stage_{0}", currentLevel);
                    obj = null;
                }
            }

            // isHidden is cleared here, so the StageInfo check below tells the hidden level by the
            // stage itself.
            if (isHidden)
            {
                stage = hiddenLevel;
                isHidden = false;

                // This call needs GameManager.Instance to be present.
                GameManager.Instance.ClearHiddenStage();
            }
            else
            {
                if(stageData != null)
                {
                    // e.g. currentLevel 11 selects slot 10.
                    stage = loadLevel[currentLevel - 1];
                }
                else
                {
                    stage = loadLevel[0];
                }
            }

            stage.SetActive(true);
        }
        else
        {
            if (stage != null)
            {
                DestroyImmediate(stage);
            }

            obj = Resources.Load(string.Format("Prefabs/Stages/{0}/Stage_{0}_{1}", currentStage, currentLevel)) as GameObject;

            if (obj != null)
            {
                stage = Instantiate(obj) as GameObject;
                stage.transform.SetParent(this.transform, false);
                stage.name = "Stage";
            }
            else
            {
                Debug.LogError("Invalid stage.");
            }
            obj = null;
            stage.SetActive(true);
        }

        // StageInfo is optional; without it the previous wayPoints stay in place for InitPlayer.
        StageInfo stageInfo = stage.GetComponent<StageInfo>();

        if (stageInfo != null)
        {
            if (!isPreview && stage != hiddenLevel)
            {
                Debug.Log(string.Format("Current Level : {0}, Hidden Level : {1}", currentLevel - 1, hiddenIndex));

                // True only on the chosen level, e.g. currentLevel 5 with hiddenIndex 4; a
                // hiddenIndex of -1 never matches.
                stageInfo.Init(currentLevel - 1 == hiddenIndex, false, false);
            }
            else
            {
                stageInfo.Init(false, false, false);
            }

            wayPoints = stageInfo.wayPoints;

            if (GameUI.Instance != null)
            {
                Debug.Log("Change Level");
                GameUI.Instance.ChangeLevel();
            }
        }
    }

    /// <summary>
    /// Spawns the animal under this manager with the stage's waypoints. The second InitPlayer flag
    /// is true in preview or on the final level, e.g. level 20 of 20. isPlayer is set even when
    /// waypoints or PlayerInfo are missing, but stays false when GameManager has no animal prefab.
    /// </summary>
    public void InitPlayer()
    {
        if (isPlayer) return;

        if (player != null)
        {
            Destroy(player);
        }

        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.GetAnimalPrefab() != null)
            {
                player = Instantiate(GameManager.Instance.GetAnimalPrefab()) as GameObject;
                player.transform.SetParent(this.transform, false);
                player.name = "Player";
                playerInfo = player.GetComponent<PlayerInfo>();
                if (playerInfo != null)
                {
                    if (wayPoints != null)
                    {
                        if(stageData != null)
                        {
                            playerInfo.InitPlayer(wayPoints, isPreview || (currentLevel == stageData.levelCount), false);
                        }
                        else
                        {
                            playerInfo.InitPlayer(wayPoints, isPreview, false);
                        }
      
                    }
                    else
                    {
                        Debug.LogError("Invalid waypoints.");
                    }
                }
                else
                {
                    Debug.LogError("Invalid player.");
                }
                isPlayer = true;
            }
        }
        else
        {
            // Used when there is no GameManager: animal index 4 loads Prefabs/Dogs/CUTE_dog_05.
            GameObject obj = Resources.Load(string.Format("Prefabs/Dogs/CUTE_dog_{0:00}", currentAnimal + 1)) as GameObject;
            player = Instantiate(obj) as GameObject;
            player.transform.SetParent(this.transform, false);
            player.name = "Player";
            playerInfo = player.GetComponent<PlayerInfo>();
            if (playerInfo != null)
            {
                if (wayPoints != null)
                {
                    if (stageData != null)
                    {
                        playerInfo.InitPlayer(wayPoints, isPreview || (currentLevel == stageData.levelCount), false);
                    }
                    else
                    {
                        playerInfo.InitPlayer(wayPoints, isPreview, false);
                    }
                }
                else
                {
                    Debug.LogError("Invalid waypoints.");
                }
            }
            else
            {
                Debug.LogError("Invalid player.");
            }
            isPlayer = true;
        }
    }

    /// <summary>
    /// Runs the callback once every listed object is destroyed; the caller's list is emptied in
    /// place, and a null list calls back at once.
    /// </summary>
    public void CheckObjects(List<GameObject> objects, Action callback = null)
    {
        StartCoroutine(CheckObjectsProcess(objects, callback));
    }

    private IEnumerator CheckObjectsProcess(List<GameObject> objects, Action callback)
    {
        if (objects != null)
        {
            while (objects.Count > 0)
            {
                // Destroyed Unity objects compare equal to null and drop out here; the check
                // repeats once per frame until the list is empty.
                objects.RemoveAll(a => a == null);
                yield return null;
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void DieEffect()
    {
        // Clearing isPlayer lets a later Revive or GameOver spawn a new player.
        isPlayer = false;

        if (isRecord)
        {
            StartCoroutine(StopRecord(0.8f, 0, null));
        }
        else
        {
            if (captuerAction != null) captuerAction(0.8f, () => { });
        }

        if (cameraAnimator != null)
        {
            cameraAnimator.SetTrigger("Shake");
        }
    }

    private void StartRecord()
    {
        bool useRecord = PlayerPrefs.GetInt("AutoRecord", 0) == 1;
    }

    /// <summary>
    /// Waits waitTime, then delayTime, so the callback runs after their sum, e.g. 0 and 0.8 give
    /// 0.8 seconds.
    /// </summary>
    public IEnumerator StopRecord(float waitTime, float delayTime, Action callback = null)
    {
        yield return new WaitForSeconds(waitTime);
        yield return new WaitForSeconds(delayTime);

        if(callback != null)
        {
            callback();
        }
    }

    public void JumpKey()
    {
        if (player != null)
        {
            // Looks PlayerInfo up again if the cached one is missing; nothing happens without a
            // player.
            if (playerInfo == null)
            {
                playerInfo = player.GetComponent<PlayerInfo>();
            }

            if (playerInfo != null)
            {
                playerInfo.JumpKey();
            }
        }
    }

    public void JumpKeyUp()
    {
        if(player != null)
        {
            if(playerInfo == null)
            {
                playerInfo = player.GetComponent<PlayerInfo>();
            }

            if(playerInfo != null)
            {
                playerInfo.JumpKeyOut();
            }
        }
    }

    /// <summary>
    /// Shows the result, going first through the hidden-animal UI when the stored index is above 0;
    /// index 0 counts as none. After the last level the player is respawned, and without GameUI a
    /// player is respawned if none is live.
    /// </summary>
    public void GameOver()
    {
        isGameOver = true;

        if (GameUI.Instance != null)
        {
            GameUI.Instance.HidePause();
        }

        if (GameUI.Instance != null)
        {
            if (hiddenAnimal > 0)
            {
                if (hiddenAnimalUI != null)
                {
                    hiddenAnimalUI.ShowUI(hiddenAnimal, () => { GameUI.Instance.ShowResult(isLast, isRecord); hiddenAnimal = -1; });
                }
                else
                {
                    GameUI.Instance.ShowResult(isLast, isRecord);
                }
            }
            else
            {
                GameUI.Instance.ShowResult(isLast, isRecord);
            }

            if (isLast)
            {
                InitPlayer();
            }
        }
        else
        {
            if (!isPlayer)
            {
                InitPlayer();
            }
        }
    }

    public void Clear()
    {
        isGameOver = true;

        if (GameUI.Instance != null)
        {
            GameUI.Instance.HidePause();
        }

        if (stage == null) return;

        if (player != null)
        {
            Destroy(player);
        }

        StageInfo stageInfo = stage.GetComponent<StageInfo>();

        int limitLevel = stageData != null ? stageData.levelCount : 0;
        // The limit is levelCount, but 10 while the level score is below 30, e.g. 20 levels with
        // score 12 gives 10; the second Finish flag says whether the current level equals the
        // limit.
        if(stageData != null && stageData.GetLevelScore() < 30)
        {
            limitLevel = 10;
        }

        if (stageInfo != null)
        {
            if (stageData != null)
            {
                stageInfo.Finish(false, limitLevel == currentLevel, null);
            }
            else
            {
                stageInfo.Finish(false, false, null);
            }
        }
    }

    /// <summary>
    /// The reset happens in Finish's callback, where isRestart makes Init reload the pool. The play
    /// count rises at once, and without a StageInfo nothing is reset.
    /// </summary>
    public void Restart()
    {
        if (stage == null) return;

        if (player != null)
        {
            Destroy(player);
        }

        reviveCount = 0;

        StageInfo stageInfo = stage.GetComponent<StageInfo>();
        if (stageInfo != null)
        {
            stageInfo.Finish(true, false, () =>
            {
                isRestart = true;
                isGameOver = false;

                StartRecord();

                Init();

                if (GameUI.Instance != null)
                {
                    GameUI.Instance.ShowCurrent();
                }
            });
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.AddPlayCount();
        }
    }

    public void Revive(bool isCount = false)
    {
        // Only Revive(true) counts; a zero count at the last level enables the NeverDie quest
        // check.
        if (isCount) reviveCount++;

        isGameOver = false;

        StartRecord();

        // Spawns only if isPlayer was cleared first, as DieEffect does.
        InitPlayer();

        if (GameUI.Instance != null)
        {
            GameUI.Instance.ShowCurrent();
        }
    }

    public void AddStar()
    {
        starCount++;
        if (GameUI.Instance != null)
        {
            GameUI.Instance.ChangeStar(starCount);
        }
    }

    /// <summary>
    /// After Finish and the hidden choice, the flags make the Init that runs 0.2 seconds later
    /// activate hiddenLevel; preview ignores the call.
    /// </summary>
    public void HiddenStage()
    {
        if (!isPreview)
        {
            StageInfo stageInfo = stage.GetComponent<StageInfo>();

            if (stageInfo != null)
            {
                stageInfo.Finish(true, false, () =>
                {
                    GameUI.Instance.ShowHiddenChoice((isDouble) =>
                    {
                        isPlayer = false;
                        isHidden = true;

                        Invoke("Init", 0.2f);
                    });
                });
            }
        }
    }

    public void NextStage()
    {
        if (!isPreview)
        {
            bool isOpen = false;

            bool isOpenStage = false;

            isPlayer = false;

            StageData _stageData = null;

            if(GameManager.Instance != null)
            {
                // Read before SetStageData records this level and its stars. If only this result
                // lifts the score to 30, e.g. from 28 to 31, the open-stage UI runs and isOpenHard
                // moves play to level 11.
                isOpen = GameManager.Instance.GetStageData().GetLevelScore() >= 30;

                isOpenStage = GameManager.Instance.GetStageData(currentStage).isOpen();

                Debug.Log(string.Format("Next Stage : {0} -> Is Opened? <color=#ff0000>{1}</color>", currentStage, isOpenStage));

                _stageData = GameManager.Instance.SetStageData(currentLevel, starCount);
            }

            if (!isOpen)
            {
                if(_stageData != null && _stageData.GetLevelScore() >= 30)
                {
                    if(openStageUI != null)
                    {
                        openStageUI.Show(1, () =>
                        {
                            NextStageProcess(_stageData, true, isOpenStage);
                        });
                    }
                    else
                    {
                        NextStageProcess(_stageData, false, isOpenStage);
                    }
                }
                else
                {
                    NextStageProcess(_stageData, false, isOpenStage);
                }
            }
            else
            {
                NextStageProcess(_stageData, false, isOpenStage);
            }
        }
    }

    /// <summary>
    /// The level limit is 10 below a score of 30 and levelCount from 30 on. Below the limit play
    /// advances by one level, or jumps to 11 with isOpenHard; at the limit the stage ends; above it
    /// nothing advances. Stars are reset in every case, even when _stageData is null.
    /// </summary>
    private void NextStageProcess(StageData _stageData, bool isOpenHard = false, bool isOpenStage = true)
    {
        if (_stageData != null)
        {
            int limitLevel = 10;
            if (_stageData.GetLevelScore() >= 30)
            {
                limitLevel = _stageData.levelCount;
            }

            // Opens the next stage once this one is cleared, unless isOpenStage already reported
            // it open.
            if (_stageData.isClear() && !isOpenStage)
            {
                Debug.Log(string.Format("Open Next Stage -> <color=#ff0000>{0}</color>", currentStage));
 
                GameManager.Instance.SetStage(currentStage);
            }

            if (currentLevel < limitLevel)
            {
                if (isOpenHard)
                {
                    currentLevel = 11;
                }
                else
                {
                    currentLevel++;
                }
                isGameOver = false;
                Init();
            }
            else if (currentLevel == limitLevel)
            {
                // Marks the final result, checks the quests and shows the result screen after 0.8
                // seconds.
                isLast = true;

                if (QuestManager.Instance != null && !Instance.isPreview)
                {
                    if (Instance.CheckRevive() == 0)
                    {
                        QuestManager.Instance.QuestCheck(eQuestType.NeverDie, Instance.currentStage, 0);
                    }
                    QuestManager.Instance.QuestCheck(eQuestType.Clear, Instance.currentStage, 0);
                }

                if (isRecord)
                {
                    StartCoroutine(StopRecord(0, 0.8f, () => { GameUI.Instance.ShowResult(true, isRecord); }));
                }
                else
                {
                    if (captuerAction != null) captuerAction(0.8f, () => { GameUI.Instance.ShowResult(true, isRecord); });
                }

            }
        }

        starCount = 0;

        if (GameUI.Instance != null)
        {
            GameUI.Instance.ChangeStar(starCount);
        }
    }

    public GameObject GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// Returns 0 without stage data.
    /// </summary>
    public int GetMaxLevel()
    {
        if(stageData != null)
        {
            return stageData.levelCount;
        }
        else
        {
            return 0;
        }
    }

    public void GetHidden(int index)
    {
        hiddenAnimal = index;
    }

    private void ShadowSetting(bool state)
    {
    }

    /// <summary>
    /// Counted revives since the last Start or Restart.
    /// </summary>
    public int CheckRevive()
    {
        return reviveCount;
    }
}
