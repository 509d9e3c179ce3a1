/*
 * Displays one reward as an icon and a number, with Change hiding both parts first and then
 * turning on only the parts that have something to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardInfoUI : MonoBehaviour
{
    public Image rewardIcon;			//!< 보상 결과 아이콘 이미지
    public Text rewardValue;            //!< 보상 결과 값

    /**
     * @brief UI 초기화
    */
    private void Init()
    {
        if(rewardIcon != null)
        {
            rewardIcon.gameObject.SetActive(false);
        }
        if(rewardValue != null)
        {
            rewardValue.text = string.Empty;
            rewardValue.gameObject.SetActive(false);
        }
    }

    /**
     * @brief 보상 결과 UI 변경
    */
    public void Change(Sprite icon, int value)
    {
        Init();

        if(rewardIcon != null && icon != null)
        {
            rewardIcon.sprite = icon;
            rewardIcon.gameObject.SetActive(true);
        }
        // Zero or negative values stay hidden: Change(icon, 0) shows only the icon, while
        // Change(null, 5) shows only the text 5.
        if(rewardValue && value > 0)
        {
            rewardValue.text = string.Format("{0}", value);
            rewardValue.gameObject.SetActive(true);
        }
        Debug.Log("Change Reward Info");
    }
}
