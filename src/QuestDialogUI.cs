/*
 * A confirmation dialog for a quest reward that shows a message in the current font and re-applies
 * that font when the language changes while it is open. Only GetReward runs the stored callback;
 * Close and Escape just hide the dialog, so the reward is not granted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestDialogUI : MonoBehaviour
{
    public Text description;

    bool isAction;
    Action closeCallback;
    string msg;

    public bool IsEnable { get; private set; }
    void OnEnable()
    {
        IsEnable = true;

        if (Localization.Instance != null)
        {
            // Subscribing in OnEnable and removing in OnDisable keeps the handler attached only
            // while the dialog is visible.
            Localization.Instance.localizingAction += UpdateDescription;
        }
    }
    void OnDisable()
    {
        IsEnable = false;
        if (Localization.Instance != null)
        {
            Localization.Instance.localizingAction -= UpdateDescription;
        }
    }

    void Update()
    {
        if (IsEnable && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Show(string message, Action callback)
    {
        isAction = false;

        closeCallback = callback;
        msg = message;
        UpdateDescription();

        gameObject.SetActive(true);
    }

    public void UpdateDescription()
    {
        if (description != null)
        {
            description.font = Localization.Instance.GetFont();
            description.text = msg;
        }
    }

    public void GetReward()
    {
        if (isAction) return;
        isAction = true;

        if (closeCallback != null)
        {
            closeCallback();
            closeCallback = null;
        }

        gameObject.SetActive(false);
    }

    public void Close()
    {
        if (isAction) return;
        // Unlike GetReward, this keeps the callback instead of running it.
        isAction = true;

        gameObject.SetActive(false);
    }
}
