/*
 * A slide-out quest list with a badge on its toggle button. The badge shows either a new-quest
 * notice or the number of completed quests, and is visible only while the list is closed. OpenList
 * toggles the list, its animation and an ad banner. Quest manager and localization events refresh
 * the badge. ChangeNavigation rebuilds explicit navigation among the interactable reward buttons
 * and the quest button whenever the list state or a reward changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestListUI : MonoBehaviour
{
    public Text completeText;
    public string completeMsg;
    public string updateMsg;
    public GameObject completeObject;
    public GameObject questTextObject;

    public Selectable questButton;
    public Selectable[] rewardButtons;
    /// <summary>
    /// Navigation given to questButton while the list is closed; the open state replaces it with a
    /// link up to the last usable reward button.
    /// </summary>
    public Navigation questCloseNavigation;

    public Animator animator;
    public string openAnimation;
    public string closeAnimation;

    public QuestDialogUI questDialogUI;

    public bool IsOpen 
    {
        get { return isOpen; }
    }
    /// <summary>
    /// Set by a quest update and cleared by OpenList; while set, the badge shows updateMsg instead
    /// of the completed count.
    /// </summary>
    bool isNewQuest;
    bool isOpen;
    bool isDialog;
    int completeCount;

    void Awake()
    {
        if (QuestManager.Instance != null)
        {
            // Handlers are added in Awake and removed in OnDestroy, so they stay attached even
            // while this object is inactive.
            QuestManager.Instance.QuestUpdateCallback += ChangeQuest;
            QuestManager.Instance.QuestCompleteCallback += UpdateQuest;
        }

        if (Localization.Instance != null)
        {
            Localization.Instance.localizingAction += UpdateDescription;
        }
    }

    void Update()
    {
        if (isOpen)
        {
            // While the reward dialog is up, or it closed this frame on the same Escape, Escape
            // belongs to the dialog and must not also close the list.
            bool wasDialog = isDialog;
            isDialog = questDialogUI != null && questDialogUI.IsEnable;
            if (isDialog || wasDialog)
                return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OpenList();
            }
        }
    }

    void OnDestroy()
    {
        if (QuestManager.Instance != null)
        {
            QuestManager.Instance.QuestUpdateCallback -= ChangeQuest;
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
        ChangeNavigation();
    }

    void UpdateQuest(int quest)
    {
        CheckUI();
    }

    void ChangeQuest()
    {
        isNewQuest = true;
        CheckUI();
    }

    public void OpenList()
    {
        // Opening clears isNewQuest, so once the list has been seen the badge falls back to
        // showing the completed count.
        isOpen = !isOpen;

        isNewQuest = false;

        CheckUI();

        if (animator != null)
        {
            if (isOpen)
            {
                if (AdsRandomBanner.Instance != null)
                {
                    AdsRandomBanner.Instance.ShowBanner(0);
                }

                animator.Play(openAnimation);
            }
            else
            {
                if (AdsRandomBanner.Instance != null)
                {
                    AdsRandomBanner.Instance.HideBanner();
                }

                animator.Play(closeAnimation);
            }
        }

        // Navigation is rebuilt after isOpen changes because the quest button's links depend on
        // it.
        ChangeNavigation();
    }

    public void ChangeNavigation()
    {
        // Links are built only when there are at least two reward buttons; with one or none, their
        // navigation is left as it is.
        if (rewardButtons != null && rewardButtons.Length > 1)
        {
            Navigation tempNav;
            tempNav = new Navigation();

            // The same Navigation struct is reused, but every interactable iteration resets mode
            // and both links, and Mode.None ignores any leftover links. For [A, B disabled, C], A
            // gets down to C, B gets None, and C gets up to A and, with no button below it, down
            // to questButton.
            for (int i = 0; i < rewardButtons.Length; i++)
            {
                if (rewardButtons[i] != null)
                {
                    if (rewardButtons[i].interactable)
                    {
                        tempNav.mode = Navigation.Mode.Explicit;
                        tempNav.selectOnUp = null;
                        tempNav.selectOnDown = null;

                        // The first button only searches down and the last only searches up; a
                        // middle button searches both ways, skipping null or disabled entries.
                        if (i == 0)
                        {
                            for (int index = i + 1; index < rewardButtons.Length; index++)
                            {
                                if (rewardButtons[index] != null && rewardButtons[index].interactable)
                                {
                                    tempNav.selectOnDown = rewardButtons[index];
                                    break;
                                }
                            }
                        }
                        else if (i == rewardButtons.Length - 1)
                        {
                            for (int index = i - 1; index >= 0; index--)
                            {
                                if (rewardButtons[index] != null && rewardButtons[index].interactable)
                                {
                                    tempNav.selectOnUp = rewardButtons[index];
                                    break;
                                }
                            }
                        }
                        else
                        {
                            for (int index = i + 1; index < rewardButtons.Length; index++)
                            {
                                if (rewardButtons[index] != null && rewardButtons[index].interactable)
                                {
                                    tempNav.selectOnDown = rewardButtons[index];
                                    break;
                                }
                            }

                            for (int index = i - 1; index >= 0; index--)
                            {
                                if (rewardButtons[index] != null && rewardButtons[index].interactable)
                                {
                                    tempNav.selectOnUp = rewardButtons[index];
                                    break;
                                }
                            }
                        }

                        // The lowest usable reward button leads down to the quest button.
                        if (tempNav.selectOnDown == null)
                        {
                            tempNav.selectOnDown = questButton;
                        }
                    }
                    else
                    {
                        tempNav.mode = Navigation.Mode.None;
                    }

                    // Navigation is a struct, so this assigns a copy and later changes to tempNav
                    // do not affect it.
                    rewardButtons[i].navigation = tempNav;
                }
            }
        }

        if (questButton != null)
        {
            if (isOpen)
            {
                Navigation tempNav;
                tempNav = new Navigation();

                // The quest button leads up to the last interactable reward button; with none, it
                // gets Mode.None.
                Selectable lastRewardButton = null;

                if (rewardButtons != null && rewardButtons.Length > 0)
                {
                    for (int i = rewardButtons.Length - 1; i >= 0; i--)
                    {
                        if (rewardButtons[i] != null && rewardButtons[i].interactable)
                        {
                            lastRewardButton = rewardButtons[i];
                            break;
                        }
                    }
                }

                if (lastRewardButton != null)
                {
                    tempNav.mode = Navigation.Mode.Explicit;
                    tempNav.selectOnUp = lastRewardButton;
                }
                else
                {
                    tempNav.mode = Navigation.Mode.None;
                }

                questButton.navigation = tempNav;
            }
            else
            {
                questButton.navigation = questCloseNavigation;
            }
        }
    }

    /// <summary>
    /// When the badge is hidden and a changed selectable is given, selection moves to the element
    /// below it in its navigation before the links are rebuilt; QuestUI passes its reward button
    /// here after a reward.
    /// </summary>
    public void CheckUI(Selectable changed = null)
    {
        Debug.Log("Is Open : " + isOpen);
        if (QuestManager.Instance != null)
        {
            // Without a quest manager, completeCount keeps its previous value.
            completeCount = QuestManager.Instance.GetCompleteCount();
        }
        // The badge shows only while the list is closed; for example, a closed list with two
        // completed quests shows it, and an open list with the same count hides it.
        if (!isOpen && (isNewQuest || completeCount > 0))
        {
            if (questTextObject != null)
            {
                questTextObject.SetActive(true);
            }
            if (completeObject != null)
            {
                completeObject.SetActive(true);
            }

            UpdateDescription();
        }
        else
        {
            if (questTextObject != null)
            {
                questTextObject.SetActive(false);
            }

            if (completeObject != null)
            {
                completeObject.SetActive(false);
            }

            if (changed != null)
            {
                if (changed.navigation.selectOnDown != null)
                {
                    changed.navigation.selectOnDown.Select();
                }
            }
            ChangeNavigation();
        }
    }

    /// <summary>
    /// The localized completeMsg is used as a format string with completeCount as argument 0, and a
    /// new quest overrides it with the localized updateMsg. This also runs on a language change, so
    /// it reads the last cached count.
    /// </summary>
    void UpdateDescription()
    {
        if (completeText != null)
        {
            completeText.font = Localization.Instance.GetFont();

            if (!isNewQuest)
            {
                completeText.text = string.Format(Localization.Instance.Get(completeMsg), completeCount);
            }
            else
            {
                completeText.text = Localization.Instance.Get(updateMsg);
            }
        }
    }
}
