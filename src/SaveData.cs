/*
 * Snapshot of player progress serialised to JSON with LitJson. SetData copies the current stage,
 * animal and coins, each animal's status, each stage's level, per-level statuses and reward flags
 * into dictionaries keyed by name. GetBytes and GetData convert the snapshot to and from bytes.
 */
using System.Text;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class SaveData
{
    public int currentStage;
    public int currentAnimal;
    public int currentCoin;

    public Dictionary<string, int> animals;
    public Dictionary<string, int> stages;
    public Dictionary<string, Dictionary<string, int>> levels;
    public Dictionary<string, bool> stagesReward;

    /// <summary>
    /// Rebuilds every dictionary from scratch; a duplicate animal or stage name makes
    /// Dictionary.Add throw.
    /// </summary>
    public void SetData(int curStage, int curAnimal,int coin, AnimalData[] animalData, StageData[] stageData)
    {
        currentStage = curStage;
        currentAnimal = curAnimal;
        currentCoin = coin;

        animals = new Dictionary<string, int>();

        for (int i = 0; i < animalData.Length; i++)
        {
            animals.Add(animalData[i].name, animalData[i].status);
        }

        stages = new Dictionary<string, int>();
        levels = new Dictionary<string, Dictionary<string, int>>();
        stagesReward = new Dictionary<string, bool>();

        Dictionary<string, int> stageInfo = null;

        for (int i = 0; i < stageData.Length; i++)
        {
            stages.Add(stageData[i].name, stageData[i].level);

            stageInfo = new Dictionary<string, int>();

            // Keys run level_0 to level_19 for a default 20-level stage, each holding that level's
            // LevelStatus value.
            for (int j = 0; j < stageData[i].LevelStatus.Length; j++)
            {
                stageInfo.Add(string.Format("level_{0}", j), stageData[i].LevelStatus[j]);
            }

            stagesReward.Add(stageData[i].name, stageData[i].isReward);

            levels.Add(stageData[i].name, stageInfo);
        }
    }

    /// <summary>
    /// Returns a new SaveData rather than filling this one; empty input gives null.
    /// </summary>
    public SaveData GetData(byte[] data)
    {
        string _jsonData = BytesToString(data);

        if (!string.IsNullOrEmpty(_jsonData))
        {
            return JsonMapper.ToObject<SaveData>(_jsonData);
        }
        else
            return null;
    }

    public string GetJsonData()
    {
        return JsonMapper.ToJson(this).ToString();
    }

    /// <summary>
    /// Encoding.Default is used both ways, so the bytes decode as written only under the same
    /// default encoding.
    /// </summary>
    public byte[] GetBytes()
    {
        return Encoding.Default.GetBytes(GetJsonData());
    }

    public string BytesToString(byte[] data)
    {
        return Encoding.Default.GetString(data);
    }
}
