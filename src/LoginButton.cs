/*
 * A button that logs the Google Play Games user in or out, and labels itself Login or Logout from
 * the current authentication state.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public class LoginButton : MonoBehaviour
{
    public Text label;

    bool isAuth;

    void Start()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        isAuth = PlayGamesPlatform.Instance.localUser.authenticated;

        if (isAuth)
        {
            if (label != null)
            {
                label.text = "Logout";
            }
        }
        else
        {
            if (label != null)
            {
                label.text = "Login";
            }
        }
    }

    public void ToggleUI()
    {
        bool isAuthenticated = PlayGamesPlatform.Instance.localUser.authenticated;

        if (GameManager.Instance != null)
        {
            if (isAuthenticated)
            {
                GameManager.Instance.GooglePlayLogout();
                // Logout is treated as immediate, so the label is refreshed right away.
                UpdateUI();
            }
            else
            {
                GameManager.Instance.ShowProgress(0f, null);
                // The progress overlay stays up until authentication reports back; the label is
                // then re-read from the platform, whatever success says.
                GameManager.Instance.SocialAuthenticate((bool success) =>
                {
                    GameManager.Instance.HideProgress();
                    UpdateUI();
                });
            }
        }
    }
}
