/*
 * Shows and flips the mute state saved in PlayerPrefs under SoundEffect, where 1 means muted;
 * Toggle writes the new state, sets the global listener volume, and then re-reads the saved value
 * to pick the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
    public Image targetImage;       //!< 사운드 변경 이미지
    public Sprite soundSprite;      //!< 사운드 스프라이트
    public Sprite muteSprite;       //!< 뮤트 스프라이트
    
    private bool isMute;            //!< 현재 뮤트 여부

    private Button button;          //!< 자기 버튼

	/**
     * @brief 초기화
    */
	private void Start()
    {
        button = GetComponent<Button>();

        UpdateButton();
    }

    /**
     * @brief 버튼 갱신
    */
    private void UpdateButton()
    {
        // Reads the saved flag fresh on each update, so the icon follows PlayerPrefs rather than
        // the field; a missing key counts as not muted.
        isMute = (PlayerPrefs.GetInt("SoundEffect", 0) == 1) ? true : false;

        // Without a Button component on this object the icon is never changed.
        if (button == null)
        {
            return;
        }

        if (targetImage != null)
        {
            if (isMute)
            {
                targetImage.sprite = muteSprite;
            }
            else
            {
                targetImage.sprite = soundSprite;
            }
        }
    }

    /**
     * @brief 변경
    */
    public void Toggle()
    {
        isMute = !isMute;

        PlayerPrefs.SetInt("SoundEffect", (isMute ? 1 : 0));
        PlayerPrefs.Save();

        if (isMute)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }

        UpdateButton();
    }
}
