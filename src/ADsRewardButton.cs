/*
 * Plays a rewarded ad when pressed. On success it grants coins, either through the coinCollector
 * object or directly, and then hides the button. On failure it shows an error modal.
 */
using UnityEngine;

public class ADsRewardButton : MonoBehaviour {
    public int rewardValue = 20;

    public GameObject coinCollector;
    public ModalPanelDetails ErrorDetail;

    private bool isShow;

    /// <summary>
    /// isShow blocks repeat presses until the ad callback runs. It is cleared at the end of the
    /// callback for both outcomes.
    /// </summary>
    public void ShowAds() {
        if (isShow) {
            return;
        }
        isShow = true;

        GameManager.PauseSound();
        GameManager.Instance.ShowADs(1,(bool resultCode)=>{

            GameManager.ResumeSound();

            if (resultCode) {
                //報酬付与
                if (coinCollector != null) {
                    //演出再生
                    coinCollector.SetActive(true);
                } else {
                    //即時補填
                    GameManager.Instance.AddCoin(rewardValue);
                }

                //広告再生回数を更新
                GameManager.Instance.UpdateShowADCount();

                //ボタンを非表示
                this.gameObject.SetActive(false);

            } else {
                //広告取得に失敗

                //エラーメッセージ表示
                ModalPanel modal = ModalPanel.Instance();
                if (modal != null) {
                    // The error button's action is replaced with an empty one, so dismissing the
                    // modal does nothing else.
                    ErrorDetail.button1Details.action = () => { };
                    modal.NewChoice(ErrorDetail, null, null, 0);
                }
            }

            //広告再生処理が終了
            isShow = false;

        });
    }
}
