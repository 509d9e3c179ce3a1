/*
 * A toggle button for push notifications that shows one of two sprites based on the stored
 * PushAlert setting, where 1 means pushes are off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushButton : MonoBehaviour
{
    public Image targetImage;
    public Sprite pushSprite;
    public Sprite nonPushSprite;

    bool isNoPush;
    Button button;

    void Start ()
    {
        button = GetComponent<Button>();

        UpdateButton();
    }

    void UpdateButton()
    {
        isNoPush = PlayerPrefs.GetInt("PushAlert", 0) == 1;

        if (button == null) return;

        if (targetImage != null)
        {
            if (isNoPush)
            {
                targetImage.sprite = nonPushSprite;
            }
            else
            {
                targetImage.sprite = pushSprite;
            }
        }
    }

    public void Toggle()
    {
        isNoPush = !isNoPush;

        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetPushState(!isNoPush);
        }
        // UpdateButton reloads isNoPush from PlayerPrefs, so the sprite follows the stored value
        // rather than the flipped field.
        UpdateButton();
    }
}
