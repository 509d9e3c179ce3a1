/*
 * Lists the selected quests on the pause screen, one text slot per quest index, with a check or
 * list sprite for each. Rewarded or null quests hide their slot. When there are fewer quests than
 * slots, the last slot serves as a fallback that shows only if no quest is displayed. The whole
 * panel hides itself when the quest manager has no selected quests.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPauseUI : MonoBehaviour
{
    public Text[] questText;
    public Image[] imageCheckMark;

    public Sprite spriteListMark;
    public Sprite spriteCheckMark;
    public bool isAutoSizeCheck;

    /// <summary>
    /// The list is rebuilt every time the panel is enabled, so it reflects quest progress at that
    /// moment.
    /// </summary>
    void OnEnable()
    {
        CheckUI();
    }

    void CheckUI()
    {
        if (QuestManager.Instance != null && QuestManager.Instance.selectedQuest != null && QuestManager.Instance.selectedQuest.Length > 0)
        {
            if (questText != null)
            {
                int displayedQuestCount = 0;
                // Slots are indexed by quest position, so questText must have at least as many
                // entries as selectedQuest.
                for (int i = 0; i < QuestManager.Instance.selectedQuest.Length; i++)
                {
                    if (questText[i] == null)
                        continue;

                    if (QuestManager.Instance.selectedQuest[i] != null && !QuestManager.Instance.selectedQuest[i].isReward)
                    {
                        displayedQuestCount++;
                        questText[i].font = Localization.Instance.GetFont();
                        questText[i].text = QuestManager.Instance.selectedQuest[i].GetDescription();
                        questText[i].gameObject.SetActive(true);
                        if (imageCheckMark != null && imageCheckMark.Length > i)
                        {
                            if (imageCheckMark[i] != null)
                            {
                                // A quest counts as done once countValue is at most value; for
                                // example, countValue 5 with value 5 gets the check mark, while
                                // value 4 keeps the list mark.
                                if (QuestManager.Instance.selectedQuest[i].countValue <= QuestManager.Instance.selectedQuest[i].value)
                                {
                                    if (spriteCheckMark != null)
                                    {
                                        imageCheckMark[i].sprite = spriteCheckMark;

                                        // SetNativeSize resizes the image to the pixel size of the
                                        // sprite just assigned, so each mark keeps its own
                                        // sprite's size.
                                        if (isAutoSizeCheck)
                                        {
                                            imageCheckMark[i].SetNativeSize();
                                        }
                                    }
                                }
                                else
                                {
                                    if (spriteListMark != null)
                                    {
                                        imageCheckMark[i].sprite = spriteListMark;

                                        if (isAutoSizeCheck)
                                        {
                                            imageCheckMark[i].SetNativeSize();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        questText[i].gameObject.SetActive(false);
                    }
                }

                // The fallback slot is used only when there are more text slots than quests; with
                // three quests and four slots, slot 3 shows only when all three quests are
                // rewarded.
                if (QuestManager.Instance.selectedQuest.Length < questText.Length)
                {
                    if (questText[questText.Length - 1] != null)
                    {
                        if (displayedQuestCount <= 0)
                        {
                            questText[questText.Length - 1].gameObject.SetActive(true);
                        }
                        else
                        {
                            questText[questText.Length - 1].gameObject.SetActive(false);

                        }
                    }
                }
            }
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
