/*
 * Shows one quest row from the quest manager, selected by questIndex: its description, its reward
 * amount, and whether the reward can be claimed or was already taken. Claiming either runs Reward
 * directly or first asks through a QuestDialogUI, which calls Reward only when confirmed. Reward
 * adds the coins, saves the rewarded state to PlayerPrefs, and refreshes this row and the quest
 * list.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    public QuestListUI questList;
    public int questIndex;
    public Text description;
    public ColorTintTextWithImage rewardText;
    public GameObject completeObjet;
    public GameObject rewardedObject;
    public Button rewardButton;

    public QuestDialogUI questDialog;

    QuestInfo questInfo;

    void Awake()
    {
        if (QuestManager.Instance != null)
        {
            // Both change and complete events rerun CheckUI, and the quest number they pass is
            // ignored, so every row refreshes on any quest event.
            QuestManager.Instance.QuestChangeCallback += UpdateQuest;
            QuestManager.Instance.QuestCompleteCallback += UpdateQuest;
        }

        if (Localization.Instance != null)
        {
            Localization.Instance.localizingAction += UpdateDescription;
        }
    }

    void OnDestroy()
    {
        if (QuestManager.Instance != null)
        {
            QuestManager.Instance.QuestChangeCallback -= UpdateQuest;
            QuestManager.Instance.QuestCompleteCallback -= UpdateQuest;
        }

        if (Localization.Instance != null)
        {
            Localization.Instance.localizingAction -= UpdateDescription;
        }
    }

    void Start()
    {
        CheckUI();
    }

    void UpdateQuest(int quest)
    {
        CheckUI();
    }

    void CheckUI()
    {
        // questInfo is cached here for UpdateDescription and Reward; a null quest leaves the row's
        // widgets as they were.
        questInfo = QuestManager.Instance.GetQuest(questIndex);

        if (questInfo != null)
        {
            UpdateDescription();

            if (rewardText != null)
            {
                // A quest is claimable when it is not yet rewarded and countValue is at most
                // value.
                if (!questInfo.isReward && questInfo.countValue <= questInfo.value)
                {
                    rewardText.IsActive = true;
                }
                else
                {
                    rewardText.IsActive=false;
                }
                rewardText.text = questInfo.reward.ToString();
            }

            if (rewardButton != null)
            {
                if (!questInfo.isReward && questInfo.countValue <= questInfo.value)
                {
                    rewardButton.interactable = true;
                    if (completeObjet != null)
                    {
                        completeObjet.SetActive(true);
                    }
                }
                else
                {
                    rewardButton.interactable = false;
                    if (completeObjet != null)
                    {
                        completeObjet.SetActive(false);
                    }
                }

                // The reward button is hidden once the quest is rewarded, and rewardedObject takes
                // its place.
                rewardButton.gameObject.SetActive(!questInfo.isReward);
            }
            
            if (rewardedObject != null)
            {
                rewardedObject.SetActive(questInfo.isReward);
            }
        }
    }

    public void UpdateDescription()
    {
        if (questInfo != null && description != null)
        {
            description.font = Localization.Instance.GetFont();
            description.text = questInfo.GetDescription();
        }
    }

    public void GetReward()
    {
        if(questInfo != null)
        {
            if (questInfo.isDialogResult)
            {
                if (questDialog != null)
                {
                    // QuestDialogUI runs Reward only from its GetReward; closing the dialog grants
                    // nothing.
                    questDialog.Show(questInfo.GetSubDescription(), Reward);
                }
            }
            else
            {
                Reward();
            }
        }
    }

    void Reward()
    {
        // The condition is checked again, so a second call after rewarding adds no coins.
        if (!questInfo.isReward && questInfo.countValue <= questInfo.value)
        {
            GameManager.Instance.AddCoin(questInfo.reward);
            questInfo.isReward = true;

            // Stored as value and reward flag; for example, quest 2 with value 7 saves key
            // Quest2Detail as 7:1.
            PlayerPrefs.SetString(string.Format("Quest{0}Detail", questIndex), string.Format("{0}:{1}", questInfo.value, (questInfo.isReward ? 1 : 0)));
            PlayerPrefs.Save();
        }

        if (questList != null)
        {
            // The quest list receives this row's button so it can move selection off it and
            // rebuild navigation.
            questList.CheckUI(rewardButton);
        }

        CheckUI();
    }
}
