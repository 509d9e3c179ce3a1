/*
 * Runs infinite mode as a shuffled order of level numbers drawn from every stage. Each number
 * encodes its stage as n / 20 and its level as n % 20. Stage prefabs are instantiated in batches
 * of CreateCount, and the background changes whenever the stage changes. Init resets the run and
 * builds the first batch after the GameUI double choice. Next advances through the order, while
 * Clear, GameOver, Restart and Revive drive score, player respawn and results.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

public class InfiniteManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; HiddenAnimal treats a non-null value as meaning
    /// infinite mode is running.
    /// </summary>
    public static InfiniteManager Instance = null;

    public bool isGameOver { get; set; }

    public List<Stage> stages;

    /// <summary>
    /// Number of stage instances loaded at once; levelIndex % CreateCount picks the current slot in
    /// loadLevel.
    /// </summary>
    public int CreateCount = 10;

    public Light gameLight;
    public Animator cameraAnimator;

    public Action<float, Action> captuerAction;

    /// <summary>
    /// Shuffled level numbers for the run, each encoding a zero-based stage n / 20 and a zero-based
    /// level n % 20.
    /// </summary>
    private List<int> RandomLevels;
    private int currentStage = -1;
    private int totalLevel;
    private int levelIndex;
    private int reviveCount;
    /// <summary>
    /// Ten points per cleared level, added in Clear and zeroed in Restart.
    /// </summary>
    private int score;

    private GameObject[] loadLevel;
    private GameObject stage;
    private GameObject player;
    private GameObject background;
    private List<Transform> wayPoints;
    private PlayerInfo playerInfo;
    private bool isDouble;

    private bool isRecord;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        StartRecord();
        Init();
    }

    /// <summary>
    /// Destroys any loaded batch with DestroyImmediate so those objects are gone before a new batch
    /// is built. It then reshuffles using the player's progress and sets the background.
    /// </summary>
    private void Init()
    {
        isDouble = false;
        levelIndex = 0;
        totalLevel = 0;
        reviveCount = 0;
        currentStage = -1;

        if (loadLevel != null)
        {
            for (int i = 0; i < loadLevel.Length; i++)
            {
                if (loadLevel[i] != null)
                {
                    DestroyImmediate(loadLevel[i]);
                    loadLevel[i] = null;
                }
            }

            loadLevel = null;
            GC.Collect();
        }

        RandomLevels = MakeRandomLevel(true);

        InitBackground();

        // With GameUI, the first stage waits for the double choice and is built 0.2 s later
        // through Invoke by method name, so renaming InitDelayStage breaks it. Without GameUI it
        // builds at once.
        if (GameUI.Instance != null)
            GameUI.Instance.ChoiceDouble((IsDouble) =>
            {
                isDouble = IsDouble;
                Invoke("InitDelayStage", 0.2f);
            });
        else
            InitStage(isDouble, true);
    }

    private void InitDelayStage()
    {
        InitStage(isDouble, true);

        if (GameManager.Instance != null)
            GameManager.Instance.AddPlayCount();
    }

    /// <summary>
    /// Builds the level order and sets totalLevel to 20 levels per entry in stageData; returns null
    /// without a GameManager.
    /// </summary>
    private List<int> MakeRandomLevel(bool isInit = false)
    {
        if (GameManager.Instance != null)
        {
            List<int> level = new List<int>();

            //진행 가능한 스테이지 범위
            int lastStage = GameManager.Instance.LastStage() - 1;

            totalLevel = GameManager.Instance.stageData.Count * 20;

            // At start the order splits at the player's reached point, lastStage * 20 +
            // stageLevel. With lastStage 2, stageLevel 5 and five stages that point is 45. The
            // first call covers 0 to 45 with count 45 and the second covers 45 to 100 with count
            // 55, so reached levels come first. Otherwise a single call spans the whole range.
            if (isInit && lastStage < GameManager.Instance.stageData.Count)
            {
                int stageLevel = GameManager.Instance.GetStageData(lastStage).level;

                int[] randomLevelsListTmp = MyUtils.SRandomNumbers(0, ((lastStage) * 20 + stageLevel), (((lastStage) * 20 + stageLevel)));
                for (int i = 0; i < randomLevelsListTmp.Length; i++)
                {
                    level.Add(randomLevelsListTmp[i]);
                }

                randomLevelsListTmp = MyUtils.SRandomNumbers(((lastStage) * 20 + stageLevel), totalLevel, (totalLevel - ((lastStage) * 20 + stageLevel)));
                for (int i = 0; i < randomLevelsListTmp.Length; i++)
                {
                    level.Add(randomLevelsListTmp[i]);
                }
            }
            else
            {
                int[] randomLevelsListTmp = MyUtils.SRandomNumbers(0, totalLevel, totalLevel);
                for (int i = 0; i < randomLevelsListTmp.Length; i++)
                {
                    level.Add(randomLevelsListTmp[i]);
                }
            }

            return level;
        }

        return null;
    }

    public GameObject GetPlayer()
    {
        return player;
    }

    public int CheckRevive()
    {
        return reviveCount;
    }

    public int GetLevel()
    {
        return levelIndex;
    }

    public int GetStage()
    {
        return currentStage;
    }

    public void CheckObjects(List<GameObject> objects, Action callback = null)
    {
        StartCoroutine(CheckObjectsProcess(objects, callback));
    }

    /// <summary>
    /// Polls once per frame, dropping entries Unity reports as null (destroyed), until the list is
    /// empty, then runs the callback. The caller's list is emptied in place.
    /// </summary>
    IEnumerator CheckObjectsProcess(List<GameObject> objects, Action callback)
    {
        if (objects != null)
        {
            while (objects.Count > 0)
            {
                objects.RemoveAll(a => a == null);
                yield return null;
            }
        }

        if (callback != null)
            callback();
    }

    public void DieEffect()
    {
        if (isRecord)
            StartCoroutine(StopRecord(0.8f, 0, () => { }));
        else if (captuerAction != null)
            captuerAction(0.8f, () => { });

        if (cameraAnimator != null)
        {
            cameraAnimator.SetTrigger("Shake");
        }
    }

    /// <summary>
    /// Unlike Clear, this does not destroy the player, so GetScore still includes its live
    /// percentage when stored through SetInfiniteScore.
    /// </summary>
    public void GameOver()
    {
        isGameOver = true;

        if (GameUI.Instance != null)
            GameUI.Instance.HidePause();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetInfiniteScore(GetScore());
        }

        if (GameUI.Instance != null)
            GameUI.Instance.ShowResult(false,isRecord);
    }

    /// <summary>
    /// Marks the level won: removes the player, adds 10 points and lets StageInfo.Finish run. It
    /// returns early with no stage, after already setting isGameOver and hiding pause.
    /// </summary>
    public void Clear()
    {
        isGameOver = true;

        if (GameUI.Instance != null)
            GameUI.Instance.HidePause();

        if (stage == null)
            return;

        if (player != null)
        {
            Destroy(player);
        }

        score += 10;

        StageInfo info = stage.GetComponent<StageInfo>();

        if (info != null)
        {
            info.Finish(false,false);
        }
    }

    /// <summary>
    /// Destroys the finished level's instance and advances. Past the end of RandomLevels it
    /// reshuffles over every level, with no progress split, and restarts at index 0.
    /// </summary>
    public void Next()
    {
        if (loadLevel[levelIndex % CreateCount] != null)
        {
            Destroy(loadLevel[levelIndex % CreateCount]);
        }

        levelIndex++;
        isGameOver = false;

        if (RandomLevels.Count - 1 < levelIndex)
        {
            RandomLevels = MakeRandomLevel();
            levelIndex = 0;
        }

        // A new batch loads in InitStage whenever the new levelIndex is a multiple of CreateCount,
        // including 0 after a reshuffle.
        InitBackground();
        InitStage(isDouble, false);
    }

    /// <summary>
    /// Zeroes score and revive count, and once StageInfo.Finish calls back, reruns the whole Init
    /// flow including the double choice. Without a StageInfo the player is removed but no new run
    /// starts.
    /// </summary>
    public void Restart()
    {
        if (stage == null)
            return;

        if (player != null)
        {
            Destroy(player);
        }

        score = 0;
        reviveCount = 0;

        StageInfo info = stage.GetComponent<StageInfo>();

        if (info != null)
        {
            info.Finish(true, false, () =>
            {
                isGameOver = false;

                StartRecord();
                Init();

                if (GameUI.Instance != null)
                    GameUI.Instance.ShowCurrent();
            });
        }
    }

    /// <summary>
    /// isCount adds to the count that CheckRevive reports; the player respawns on the current
    /// stage's waypoints.
    /// </summary>
    public void Revive(bool isCount = false)
    {
        if (isCount)
        {
            reviveCount++;
        }

        isGameOver = false;

        StartRecord();

        InitPlayer();

        if (GameUI.Instance != null)
            GameUI.Instance.ShowCurrent();
    }

    private void InitStage(bool IsDouble, bool isReset = false)
    {
        GameObject prefab = null;

        // A batch loads on the first call, at each CreateCount boundary, or on reset; slot i holds
        // level RandomLevels[(levelIndex + i) % totalLevel].
        if (loadLevel == null || levelIndex % CreateCount == 0 || isReset)
        {
            loadLevel = new GameObject[CreateCount];

            for (int i = 0; i < loadLevel.Length; i++)
            {
                // The folder is n / 20 + 1 and the level n % 20 + 1, so number 45 loads
                // Prefabs/Stages/3/Stage_3_6.
                prefab = Resources.Load(string.Format("Prefabs/Stages/{0}/Stage_{0}_{1}", RandomLevels[(levelIndex + i) % totalLevel] / 20 + 1, (RandomLevels[(levelIndex + i) % totalLevel] % 20 + 1))) as GameObject;

                if (prefab != null)
                {
                    // Deactivating the prefab first makes every copy start inactive, so only the
                    // slot activated below is shown.
                    prefab.SetActive(false);
                    loadLevel[i] = Instantiate(prefab) as GameObject;
                    loadLevel[i].transform.SetParent(transform, false);
                    loadLevel[i].name = string.Format("Stage_{0}", i + 1);

                    prefab = null;
                }
                else
                {
                    Debug.Log("Level Prefab is not found.");
                }
            }
        }

        if (GameUI.Instance != null)
            GameUI.Instance.pauseButton.SetActive(true);

        stage = loadLevel[levelIndex % CreateCount];

        if (stage != null)
        {
            stage.SetActive(true);

            StageInfo info = stage.GetComponent<StageInfo>();

            if (info != null)
            {
                // InitPlayer uses the wayPoints copied here, so the stage must be set up before
                // the player spawns.
                info.Init(false, true,IsDouble);
                wayPoints = info.wayPoints;

                if (GameUI.Instance != null)
                {
                    Debug.Log("Change Level");
                    GameUI.Instance.ChangeLevel();
                }
            }
        }
    }

    /// <summary>
    /// Replaces any existing player with a new copy of the selected animal prefab, parented here
    /// and named Player, then starts it on the stage waypoints.
    /// </summary>
    public void InitPlayer()
    {
        if (player != null)
        {
            Destroy(player);
        }

        if (GameManager.Instance.GetAnimalPrefab() != null)
        {
            player = Instantiate(GameManager.Instance.GetAnimalPrefab()) as GameObject;
            player.transform.SetParent(transform, false);
            player.name = "Player";

            playerInfo = player.GetComponent<PlayerInfo>();

            if (playerInfo != null)
            {
                if (wayPoints != null)
                {
                    playerInfo.InitPlayer(wayPoints, false, true);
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
        }
    }

    /// <summary>
    /// Changes fog colour, light intensity and background only when the level belongs to another
    /// stage; otherwise it replays the current background's sound. The stages list needs an entry
    /// for every stage number.
    /// </summary>
    private void InitBackground()
    {
        if (RandomLevels[levelIndex % totalLevel] / 20 != currentStage)
        {
            currentStage = RandomLevels[levelIndex % totalLevel] / 20;

            if (background != null)
            {
                DestroyImmediate(background);
            }

            RenderSettings.fogColor = stages[currentStage].fogColor;

            if (gameLight != null)
            {
                gameLight.intensity = stages[currentStage].lightIntensity;
            }

            if (stages[currentStage].background != null)
            {
                background = Instantiate(stages[currentStage].background) as GameObject;
                background.transform.SetParent(transform, false);
                background.name = "Background";
            }
        }
        else if (background != null)
        {
            PlayAudio pa = background.GetComponent<PlayAudio>();

            if (pa != null)
            {
                pa.PlaySound();
            }
        }
    }

    public void JumpKey()
    {
        if (player != null)
        {
            if (playerInfo == null)
                playerInfo = player.GetComponent<PlayerInfo>();

            if (playerInfo != null)
            {
                playerInfo.JumpKey();
            }
        }
    }
    public void JumpKeyUp()
    {
        if (player != null)
        {
            if (playerInfo == null)
                playerInfo = player.GetComponent<PlayerInfo>();

            if (playerInfo != null)
            {
                playerInfo.JumpKeyOut();
            }
        }
    }

    /// <summary>
    /// Three clears (score 30) and a live percentage of 40 give (30 + 40) * 10 = 700; with no
    /// player the percentage part is 0.
    /// </summary>
    public int GetScore()
    {
        int nScore = 0;

        if (player != null)
        {
            if (playerInfo == null)
                playerInfo = player.GetComponent<PlayerInfo>();

            if (playerInfo != null)
            {
                nScore = playerInfo.CalcPercentage();
            }
        }

        return (score + nScore) * 10;
    }

    private void StartRecord()
    {
        bool isAutoRecord = PlayerPrefs.GetInt("AutoRecord", 0) == 1;
    }

    public IEnumerator StopRecord(float waitTime,float delayTime, Action callback = null)
    {
        yield return new WaitForSeconds(waitTime);

        yield return new WaitForSeconds(delayTime);

        if (callback != null)
            callback();
    }
}
