/*
 * A popup that shows one of several localized descriptions, chosen by index, and runs an optional
 * callback once when it is closed by button or Escape.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OpenStageUI : MonoBehaviour
{
    public Text textDescription;
    public string[] descriptions;

    bool isAction;
    Action closeCallback;

    public bool IsEnable { get; private set; }
    void OnEnable()
    {
        IsEnable = true;
    }
    void OnDisable()
    {
        IsEnable = false;
    }

    public void Show(int type = 0, Action callback = null)
    {
        isAction = false;

        closeCallback = callback;

        // type must be below descriptions.Length; for example, with three entries type 3 skips the
        // text update and leaves the previous text shown.
        if (textDescription != null && descriptions != null && descriptions.Length > type)
        {
            textDescription.font = Localization.Instance.GetFont();
            textDescription.text = Localization.Instance.Get(descriptions[type]);
        }
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (IsEnable && !isAction && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Close()
    {
        if (isAction) return;
        isAction = true;

        if (closeCallback != null)
        {
            closeCallback();
            // Clearing the callback makes it run at most once per Show.
            closeCallback = null;
        }
        gameObject.SetActive(false);
    }
}
