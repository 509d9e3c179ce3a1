/*
 * Keeps a saved shadow on/off choice under the PlayerPrefs key "ShadowEffect", where 1 means
 * shadows off, and passes it to GameManager while swapping the button's sprite. Start loads it,
 * and Toggle flips it, saves it, then reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowButton : MonoBehaviour
{
    public Image targetImage;
    public Sprite OnSprite;
    public Sprite OffSprite;
    public string[] lowDevice;

    bool isNoShadow;
    Button button;

    void Start()
    {
        button = GetComponent<Button>();
        UpdateButton();
    }

    void UpdateButton()
    {
        // Device matching only sets the fallback; once a value is saved, it always wins.
        int defaultValue = 0;
        if (!PlayerPrefs.HasKey("ShadowEffect"))
        {
            string deviceModel = SystemInfo.deviceModel;
            Debug.Log("User device Model : " + deviceModel);

            if (!string.IsNullOrEmpty(deviceModel) && lowDevice != null)
            {
                for (int i = 0; i < lowDevice.Length; i++)
                {
                    // Tests whether the list entry contains the model, so an entry "ABC-12"
                    // matches the model "ABC".
                    if (lowDevice[i].Contains(deviceModel))
                    {
                        defaultValue = 1;
                        break;
                    }
                }
            }
        }

        isNoShadow = (PlayerPrefs.GetInt("ShadowEffect", defaultValue) == 1);
        GameManager.Instance.ShadowSetting(!isNoShadow);

        // The shadow setting is applied even without a Button; only the sprite update is skipped.
        if (button == null)
            return;

        if (targetImage != null)
        {
            if (!isNoShadow)
            {
                targetImage.sprite = OnSprite;
            }
            else
            {
                targetImage.sprite = OffSprite;
            }
        }
    }

    public void Toggle()
    {
        isNoShadow = !isNoShadow;
        PlayerPrefs.SetInt("ShadowEffect", (isNoShadow) ? 1 : 0);
        PlayerPrefs.Save();
        GameManager.Instance.ShadowSetting(!isNoShadow);

        // Rereads the value just saved so the sprite matches it.
        UpdateButton();
    }
}
