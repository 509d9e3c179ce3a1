/*
 * One stage's progress. level is the highest level reached (-1 locked), LevelStatus holds
 * per-level results (-1 unplayed), and isReward records whether the reward was taken. Each value
 * lives in MD5Value and in PlayerPrefs under keys built from name. Init seeds MD5Value first, and
 * setters update MD5Value and then PlayerPrefs.
 */
using UnityEngine;

[System.Serializable]
public class StageData
{
    public string name;
    public string nameCode;
    public int[] LevelStatus;

    /// <summary>
    /// Highest level reached; -1 means locked, and 10 or more counts as cleared for isClear and the
    /// LevelStatus defaults.
    /// </summary>
    public int level = -1;
    public int levelCount = 20;
    public bool isReward;

    public ItemType rewardType = ItemType.Coin;
    public int rewardValue = 500;

    /// <summary>
    /// A Coin reward gives the gold icon; an Animal reward reads rewardValue as an animal index.
    /// Returns null without a GameManager.
    /// </summary>
    public Sprite rewardIcon
    {
        get
        {
            if (GameManager.Instance != null)
            {
                if (rewardType == ItemType.Coin)
                    return GameManager.Instance.iconGold;
                else if (rewardType == ItemType.Animal)
                    return GameManager.Instance.GetAnimalData(rewardValue).icon;
            }

            return null;
        }
    }

    public void Init()
    {
        float _level = -1;
        string _levelString = string.Format("{0}_level", name);

        // A key equal to the bare name is converted to a level, saved under name_level, then
        // deleted. A stored 100 becomes levelCount (20 by default), another positive p becomes p /
        // 10 (50 gives 5), and 0 or less leaves -1.
        if (PlayerPrefs.HasKey(name))
        {
            //데이터 이전
            if(PlayerPrefs.GetInt(name) == 100)
            {
                _level = PlayerPrefs.GetInt(name) * levelCount * 0.01f;
            }
            else if(PlayerPrefs.GetInt(name) > 0)
            {
                _level = PlayerPrefs.GetInt(name) * 10 * 0.01f;
            }

            level = MD5Value.Instance.SetInt(_levelString, (int)_level);
            SaveLevel();

            PlayerPrefs.DeleteKey(name);
            PlayerPrefs.Save();
        }
        else
        {
            level = MD5Value.Instance.SetInt(_levelString, PlayerPrefs.GetInt(_levelString, (int)_level));
        }

        LevelStatus = new int[levelCount];
        string key = string.Empty;

        for (int i = 0; i < LevelStatus.Length; i++)
        {
            key = string.Format("{0}_level_{1}", name, i);

            // For a cleared stage the first ten levels default to 3 when nothing was saved, and
            // every other level defaults to -1; saved values always win.
            if (level >= 10 && i < 10)
            {
                LevelStatus[i] = MD5Value.Instance.SetInt(key, PlayerPrefs.GetInt(key,3));
            }
            else
            {
                LevelStatus[i] = MD5Value.Instance.SetInt(key, PlayerPrefs.GetInt(key,-1));
            }
        }

        string rewardKey = string.Format("{0}_reward", name);
        isReward = MD5Value.Instance.SetInt(rewardKey,PlayerPrefs.GetInt(rewardKey, 0)) == 1;
    }

    /// <summary>
    /// Raises level only, unless isReset, and caps it at levelCount. With level 4, SetLevel(3)
    /// returns 4 and SetLevel(25) stores and returns 20.
    /// </summary>
    public int SetLevel(int lvl, bool isReset = false)
    {
        if (isReset || lvl > level)
        {
            if (lvl > levelCount)
                lvl = levelCount;

            level = MD5Value.Instance.SetInt(string.Format("{0}_level", name), lvl);

            SaveLevel();
        }

        return level;
    }

    /// <summary>
    /// Levels past the array are ignored. On load of a cleared stage the first ten are forced to 3.
    /// Otherwise a status is stored only when higher, so 2 never replaces 3.
    /// </summary>
    public void SetLevelStatus(int lvl, int status, bool isLoad = false)
    {
        if (LevelStatus != null && LevelStatus.Length > lvl)
        {
            if (isLoad && level >= 10 && lvl < 10)
            {
                LevelStatus[lvl] = MD5Value.Instance.SetInt(string.Format("{0}_level_{1}", name, lvl), 3);

                SaveLevelStatus(lvl);
            }
            else if (LevelStatus[lvl] < status)
            {
                LevelStatus[lvl] = MD5Value.Instance.SetInt(string.Format("{0}_level_{1}", name, lvl), status);

                SaveLevelStatus(lvl);
            }
        }
    }

    /// <summary>
    /// Relocks the stage: level and every status go to -1 and the reward flag to 0, in MD5Value and
    /// PlayerPrefs.
    /// </summary>
    public void ResetLevel()
    {
        level = MD5Value.Instance.SetInt(string.Format("{0}_level", name), -1);
        SaveLevel();

        LevelStatus = new int[levelCount];
        string key = string.Empty;

        for (int i = 0; i < LevelStatus.Length; i++)
        {
            key = string.Format("{0}_level_{1}", name, i);
            LevelStatus[i] = MD5Value.Instance.SetInt(key, -1);

            SaveLevelStatus(i);
        }

        string rewardKey = string.Format("{0}_reward", name);
        isReward = MD5Value.Instance.SetInt(rewardKey, 0) == 1;

        PlayerPrefs.SetInt(rewardKey, 0);
        PlayerPrefs.Save();
    }

    public void SaveLevel()
    {
        PlayerPrefs.SetInt(string.Format("{0}_level", name), level);
        PlayerPrefs.Save();
    }

    public void SaveLevelStatus(int lvl)
    {
        if (LevelStatus != null && LevelStatus.Length > lvl)
        {
            PlayerPrefs.SetInt(string.Format("{0}_level_{1}", name, lvl), LevelStatus[lvl]);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Reads MD5Value, not LevelStatus, clamping -1 to 0; returns 0 when fewer than ten statuses
    /// are loaded.
    /// </summary>
    public int GetLevelScore(int lvl)
    {
        int score = 0;

        if (LevelStatus != null && LevelStatus.Length >= 10)
        {
            score = Mathf.Max(0,MD5Value.Instance.GetInt(string.Format("{0}_level_{1}", name, lvl)));
        }

        return score;
    }

    /// <summary>
    /// Sums every level with -1 counted as 0, so statuses 3, 2, -1 give 5.
    /// </summary>
    public int GetLevelScore()
    {
        int score = 0;

        if (LevelStatus != null && LevelStatus.Length >= levelCount)
        {
            string key = string.Empty;

            for (int i = 0; i < levelCount; i++)
            {
                key = string.Format("{0}_level_{1}", name, i);
                score += Mathf.Max(0,MD5Value.Instance.GetInt(key));
            }
        }

        return score;
    }

    /// <summary>
    /// Level 5 of 20 gives 25; a level of 0 or -1 gives 0.
    /// </summary>
    public int GetPercentage()
    {
        if (level > 0)
            return (int)((float)level / levelCount * 100f);

        return 0;
    }

    /// <summary>
    /// Grants the reward once, and only with a GameManager: coins through AddCoin, or the animal at
    /// index rewardValue marked bought. It then stores the taken flag, and the callback learns
    /// whether this call granted anything.
    /// </summary>
    public void ReceiveReward(System.Action<bool> rewardCallback = null)
    {
        bool isRewardDone = false;

        if (!isReward)
        {
            if (GameManager.Instance != null)
            {
                switch (rewardType)
                {
                    case ItemType.Coin:
                        GameManager.Instance.AddCoin(rewardValue);
                        break;
                    case ItemType.Animal:
                        AnimalData ad = GameManager.Instance.GetAnimalData(rewardValue);
                        if (ad != null)
                        {
                            ad.BuyAnimal();
                        }

                        break;
                }

                string rewardKey = string.Format("{0}_reward", name);
                isReward = MD5Value.Instance.SetInt(rewardKey, 1) == 1;

                PlayerPrefs.SetInt(rewardKey, 1);
                PlayerPrefs.Save();

                isRewardDone = true;
            }
        }

        if (rewardCallback != null)
            rewardCallback(isRewardDone);
    }

    public void SetReward(bool _isReward)
    {
        string rewardKey = string.Format("{0}_reward", name);
        isReward = MD5Value.Instance.SetInt(rewardKey, _isReward ? 1 : 0) == 1;

        PlayerPrefs.SetInt(rewardKey, _isReward ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Refreshes level from MD5Value, where a name never seeded reads 0, so an uninitialised stage
    /// counts as open.
    /// </summary>
    public bool isOpen()
    {
        level = MD5Value.Instance.GetInt(string.Format("{0}_level", name));
        return level >= 0;
    }

    public bool isClear()
    {
        level = MD5Value.Instance.GetInt(string.Format("{0}_level", name));
        return level >= 10;
    }

    /// <summary>
    /// Checks the cached LevelStatus array; true only when no level is below 0.
    /// </summary>
    public bool isAllLevelClear()
    {
        bool isClear = true;

        for (int i = 0; i < LevelStatus.Length; i++)
        {
            if (LevelStatus[i] < 0)
            {
                isClear = false;
                break;
            }
        }

        return isClear;
    }
}
