/*
 * Bubble button that opens the red packet dialog with index 3 unless that dialog is already
 * active. The callback it passes records the collected bubble.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomRewardBtn : MonoBehaviour
{
    public Button randomRewardBtn;//点击获取气泡的随机奖励

    void Start()
    {
        randomRewardBtn.onClick.AddListener(OnClickRandomRewardBtn);
    }

    private void OnClickRandomRewardBtn()
    {
        if (!GameCtrl.GetInstance().redPacketUI.gameObject.activeSelf)
        {
            // The callback increments cur_bubble_count and saves it, hides this bubble, and lets
            // MainUI schedule the next one through SetBubbleTime(this). It then opens the
            // wind-full UI one second later.
            GameCtrl.GetInstance().OpenRedPacketUI(3, () =>
            {
                GameManager.GetInstance().GetGameData().data.cur_bubble_count++;
                SharedPreUtils.GetInstance().putInt("cur_bubble_count", GameManager.GetInstance().GetGameData().data.cur_bubble_count);

                gameObject.SetActive(false);

                GameCtrl.GetInstance().mainUI.GetComponent<MainUI>().SetBubbleTime(this);

                LeanTween.delayedCall(1f, () =>
                {
                    GameCtrl.GetInstance().OpenWindFullUI();
                });
            });
        }
    }
}
