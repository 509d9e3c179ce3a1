/*
 * A quit confirmation popup reached through a static Instance, which is set by the last QuitUI to
 * run Awake. Show opens it with an optional cancel callback. Quit exits the application, while
 * Cancel or Escape hides the popup and runs the callback once.
 */
using System;
using UnityEngine;

public class QuitUI : MonoBehaviour
{
    public static QuitUI Instance
    {
        get { return instance; }
    }
    protected static QuitUI instance;

    public GameObject quitPopup;

    Action cancelAction;

    bool isShow;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (quitPopup != null)
        {
            quitPopup.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (isShow && Input.GetKeyDown(KeyCode.Escape))
        {
            Cancel();
        }
    }

    public void Show(Action cancelCallback = null)
    {
        if (quitPopup != null)
        {
            quitPopup.SetActive(true);

            cancelAction = cancelCallback;
            // isShow is set only when a popup exists, so Escape handling stays off without one.
            isShow = true;
        }
    }
    public void Hide()
    {
        if (quitPopup != null)
        {
            quitPopup.SetActive(false);

            isShow = false;
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
    public void Cancel()
    {
        Hide();

        if (cancelAction != null)
        {
            cancelAction();
            cancelAction = null;
        }
    }
}
