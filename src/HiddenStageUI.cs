/*
 * A popup that offers to double the stage's gold by watching an ad. Show stores a callback that is
 * fired once, with true after the ad or false on close, and then the popup hides itself. isAction
 * blocks Escape and repeated button presses while an ad is running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HiddenStageUI : MonoBehaviour
{
    bool isAction;
    Action<bool> closeCallback;

    public bool IsEnable { get; private set; }
    void OnEnable()
    {
        IsEnable = true;
    }
    void OnDisable()
    {
        IsEnable = false;
    }

    public void Show(Action<bool> callback)
    {
        isAction = false;
        closeCallback = callback;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (IsEnable && !isAction && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void GoldDouble()
    {
        if (isAction) return;

        isAction = true;
        GameManager.PauseSound();
        // isAction is cleared only inside the ad callback, so the popup stays locked until ShowADs
        // reports back.
        GameManager.Instance.ShowADs(3, (bool resultCode) =>
        {
            GameManager.ResumeSound();
            SetDouble();
            isAction = false;
        });
    }

    void SetDouble()
    {
        StageInfo.isDouble = true;

        if (closeCallback != null)
        {
            closeCallback(true);
            closeCallback = null;
        }

        gameObject.SetActive(false);
    }

    public void Close()
    {
        if (isAction) return;
        isAction = true;

        if (closeCallback != null)
        {
            closeCallback(false);
            closeCallback = null;
        }

        gameObject.SetActive(false);
    }
}
