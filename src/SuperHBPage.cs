/*
 * Super red packet page that shows rewarded-video progress from SuperHBManager. Claiming is
 * refused with a toast if TodayIsGetSuperHB is 1 or if cur_finish_count is below count. Otherwise
 * a "superhb" video opens the receive dialog. Refresh runs in both Start and OnEnable, the flow ad
 * follows the interstitial check, and it is hidden on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperHBPage : MonoBehaviour
{
    public Button closeButton;
    public Button getawardButton;
    public Text progress_Text;
    public Text superProgressText;
    public Image progress_Image;

    private void Start()
    {
        closeButton.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().CloseSuperHBUI();
        });

        getawardButton.onClick.AddListener(() =>
        {
            if(SuperHBManager.GetInstance().TodayIsGetSuperHB == 1)
            {
                GameCtrl.GetInstance().OpenToastUI("超级红包已经领取，请明日再来!");
            }else
            {
                if (SuperHBManager.GetInstance().cur_finish_count < SuperHBManager.GetInstance().count)
                {
                    GameCtrl.GetInstance().OpenToastUI("观看激励视频次数不够,请完成激励视频的观看!");
                }
                else
                {
                    JSONObject json = new JSONObject();
                    json.AddField("pos", "superhb");

                    MySentManager.GetInstance().ADVideo(json, (JSONObject res) =>
                    {
                        //查看视频完成。然后才加上超级红包，可能会失败
                        GameCtrl.GetInstance().OpenReceiveUI(res["reward"].ToString(), res["fake_packet"].ToString(), true, null, true);
                        GameCtrl.GetInstance().CloseSuperHBUI();
                    }, () =>
                    {
                        //观看视频失败
                    });
                }
            }
        });

        Refresh();
    }

    private void OnEnable()
    {
        // The claim button ignores clicks for 0.6 seconds after the page is enabled.
        getawardButton.GetComponent<Image>().raycastTarget = false;
        GameCtrl.GetInstance().CheckShowInsterAD("red_packet", () =>
        {
            MySentManager.GetInstance().ShowFlowAd(0);
        });

        LeanTween.delayedCall(0.6f, (res) =>
        {
            getawardButton.GetComponent<Image>().raycastTarget = true;
        });

        Refresh();
    }

    private void OnDisable()
    {
        MySentManager.GetInstance().HideFlowAd();
    }

    void Refresh()
    {
        progress_Text.text = SuperHBManager.GetInstance().GetSuperTextShow();
        // The fill is finished divided by count as a float; for example, 2 of 5 gives 0.4. The
        // label caps the finished number at count, so 7 of 5 shows 5/5.
        progress_Image.fillAmount = System.Convert.ToSingle(SuperHBManager.GetInstance().cur_finish_count) / SuperHBManager.GetInstance().count;
        superProgressText.text = string.Format("观看视频  {0}/{1}", SuperHBManager.GetInstance().cur_finish_count > SuperHBManager.GetInstance().count ? SuperHBManager.GetInstance().count : SuperHBManager.GetInstance().cur_finish_count, SuperHBManager.GetInstance().count);
    }
}
