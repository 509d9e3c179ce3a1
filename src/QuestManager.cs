/*
 * Keeps three active quests, two drawn from normalQuests and one from specialQuest, and tracks
 * each one's progress. PlayerPrefs stores the selected ids under "SelectedQuests" as "id:id:id"
 * and each slot's progress under "Quest{slot}Detail" as "count:rewardFlag". LoadQuest restores
 * these at startup, and UpdateQuest redraws them. Gameplay code reports events through QuestCheck,
 * which raises QuestChangeCallback on progress and QuestCompleteCallback when a quest reaches its
 * count.
 */
using  UnityEngine;
using System.Collections.Generic;
using System;

public enum eQuestType {
	Jump,
	Find,
	Map,
	ScrollMap,
	ClearMap,
	NextInfinite,
	ClearTimeInfinite,
	GetCoin,
	ReviveADs,
	Coin,
	Gacha,
	Revive,
	NeverDie,
	Clear,
	HiddenFlower
}

[Serializable]
public class QuestInfo {
	public string id;
	public string name;
	public string description;
	public string subDescription;
	public eQuestType questType;
	public int stage;
	public int minValue;
	public int maxValue;
	public int countValue;
	public int reward;
	public int LimitStage;
	public bool isDialogResult;
	public int value {get;set;}

	public bool isReward {get;set;}

	/// <summary>
	/// Fills the localized description with {0} as the stage label, {1} minValue, {2} maxValue, {3}
	/// countValue and {4} progress. For stage 3 the label is "3." plus the localized name of stage
	/// data index 2. With stage 0 or no GameManager it is the bare number.
	/// </summary>
	public string GetDescription() {
		if(!String.IsNullOrEmpty(description)) {
			string strStage = string.Empty;

			if(stage != 0 && GameManager.Instance != null) {
				StageData data = GameManager.Instance.GetStageData(stage-1);
				strStage = string.Format("{0}.{1}", stage, Localization.Instance.Get(data.nameCode));
			}

			return string.Format(Localization.Instance.Get(description), string.IsNullOrEmpty(strStage) ? stage.ToString() : strStage, minValue, maxValue, countValue, value);
		}
		return string.Empty;
	}

	public string GetSubDescription() {
		return Localization.Instance.Get(subDescription);
	}
}

public class QuestManager : MonoBehaviour {
	public List<QuestInfo> normalQuests;
	public List<QuestInfo> specialQuest;
	public QuestInfo[] selectedQuest = new QuestInfo[3];


	public delegate void QuestCallback(int quest);
	public delegate void QuestCallback2();
	public QuestCallback QuestCompleteCallback;
	public QuestCallback QuestChangeCallback;
	public QuestCallback2 QuestUpdateCallback;

	//static変数インスタンス
	private static QuestManager instance = null;
	public static QuestManager Instance {
		get{ return instance; }
	}	

	void Awake ()
	{
		if(instance == null) {
			instance = this;
		} else if(instance != this) {
			Destroy(gameObject);
			return;
		} 
		DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start () {
		selectedQuest = new QuestInfo[3];
		LoadQuest();
	}

	void LoadQuest() {
		Debug.Log("Load Quest");

		if(PlayerPrefs.HasKey("SelectedQuests")) {
			string[] questIDs = PlayerPrefs.GetString("SelectedQuests").Split(":".ToCharArray());

			// A saved value that does not split into exactly three ids triggers a fresh draw. An
			// id that is not found leaves that slot null and its progress unread.
			if(questIDs.Length == 3) {
				for(int i=0; i<3; ++i) {
					if(i != 2) {
						selectedQuest[i] = normalQuests.Find(delegate(QuestInfo a) {
							return a.id.Equals(questIDs[i]);
						});
					} else {
						selectedQuest[i] = specialQuest.Find(delegate(QuestInfo a) {
							return a.id.Equals(questIDs[i]);
						});
					}

					if(selectedQuest[i] != null) {
						// Missing progress defaults to "0:0", meaning no count and not rewarded.
						string[] strValue = PlayerPrefs.GetString(string.Format("Quest{0}Detail", i), "0:0").Split(":".ToCharArray());

						if(strValue.Length > 1) {
							selectedQuest[i].value = int.Parse(strValue[0]);
							selectedQuest[i].isReward = int.Parse(strValue[1]) == 1;
						}
					}
				}
			} else {
				UpdateQuest();
			}
		} else {
			UpdateQuest();
		}
	}

	public void UpdateQuest() {
		int index = -1;
		int lastStage = GameManager.Instance.LastStage();
		List<QuestInfo> orderList = null;

		// Each slot is reset, redrawn and has its saved progress deleted, and the new id list is
		// written only after the loop.
		for(int i=0; i<selectedQuest.Length; ++i) {
			if(selectedQuest[i] != null) {
				selectedQuest[i].value = 0;
				selectedQuest[i].isReward = false;
				selectedQuest[i] = null;
			}

			if(i != 2) {
				if(!GameManager.Instance.IsNoADs) {
					// Slot 0 takes quests with numeric ids 100 to 199 and slot 1 ids 200 to 299.
					// Both are limited to quests whose LimitStage is at most the last stage, and
					// ReviveADs quests are left out when IsNoADs is set. If none match, any normal
					// quest may be drawn.
					orderList = normalQuests.FindAll(a => int.Parse(a.id) >= 100*(i+1) && int.Parse(a.id) < 100*(i+2) && a.LimitStage <= lastStage);
				} else {
					orderList = normalQuests.FindAll(a => a.questType != eQuestType.ReviveADs && int.Parse(a.id) >= 100*(i+1) && int.Parse(a.id) < 100*(i+2) && a.LimitStage <= lastStage);
				}
				Debug.Log(i + " orderList : " + orderList.Count);

				if(orderList.Count > 0) {
					index = MyUtils.RandomNumber(0, orderList.Count, index);				
					selectedQuest[i] = orderList[index];
				} else {
					index = MyUtils.RandomNumber(0, normalQuests.Count, index);
					selectedQuest[i] = normalQuests[index];
				}
			} else {
				index = UnityEngine.Random.Range(0, specialQuest.Count);
				selectedQuest[i] = specialQuest[index];
			}

			PlayerPrefs.DeleteKey(string.Format("Quest{0}Detail", i));
			PlayerPrefs.Save();

			if(QuestChangeCallback != null) {
				QuestChangeCallback(i);
			}
		}

		if(QuestUpdateCallback!=null) {
			QuestUpdateCallback();
		}

		PlayerPrefs.SetString("SelectedQuests", string.Format("{0}:{1}:{2}", selectedQuest[0].id, selectedQuest[1].id, selectedQuest[2].id));
		PlayerPrefs.Save();
	}

	public void QuestCheck(eQuestType _type, int stage = 0, int value = 0) {
		for(int i=0; i<selectedQuest.Length; ++i) {
			if(selectedQuest[i] != null && selectedQuest[i].questType == _type) {
				Debug.Log(_type + ", " + selectedQuest[i].stage + " -> " + stage + ", " + selectedQuest[i].minValue + " <= " + value + " <= " + selectedQuest[i].maxValue);
				// Progress counts only while value is below countValue and the quest's stage is 0
				// (any stage) or equals the reported one. The value must also lie in [minValue,
				// maxValue], unless both bounds are 0. Example: with countValue 3, stage 2 and no
				// bounds, three Jump events on stage 2 raise value to 3, and the third fires
				// QuestCompleteCallback.
				if(selectedQuest[i].countValue > selectedQuest[i].value) {	//測定回数
					if(selectedQuest[i].stage == 0 || selectedQuest[i].stage == stage) {	//対象とするステージ番号
						if((selectedQuest[i].minValue == 0 && selectedQuest[i].maxValue == 0) || 
							(selectedQuest[i].minValue <= value && value <= selectedQuest[i].maxValue)) {	//判定範囲
							Debug.Log("Quest Clear");
							selectedQuest[i].value ++;

							PlayerPrefs.SetString(string.Format("Quest{0}Detail", i), string.Format("{0}:{1}", selectedQuest[i].value, selectedQuest[i].isReward ? 1 : 0));
							PlayerPrefs.Save();

							if(selectedQuest[i].countValue <= selectedQuest[i].value) {
								if(QuestCompleteCallback != null) {
									QuestCompleteCallback(i);
								}
							} else {
								if(QuestChangeCallback != null) {
									QuestChangeCallback(i);
								}
							}
						}
					}
				} else {
					// Once complete, value is held at countValue.
					selectedQuest[i].value = selectedQuest[i].countValue;
				}
			}
		}
	}

	public int GetCompleteCount() {
		int count = 0;

		if(selectedQuest!=null) {
			for(int i=0; i<selectedQuest.Length; ++i) {
				//最後のクエストは2クリアで判定する
				if(selectedQuest.Length-1 > i && selectedQuest[i] != null && !selectedQuest[i].isReward && selectedQuest[i].countValue <= selectedQuest[i].value) {
					count++;
				}
			}
		}
		return count;
	}

	public QuestInfo GetQuest(int index) {
		// Indexes past the end of the array return null.
		if(selectedQuest != null && selectedQuest.Length > index) {
			return selectedQuest[index];
		}
		return null;
	}
}
