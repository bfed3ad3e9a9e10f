/*
 * Red packet offer dialog. InitData picks the title sprite and get-button sprite by index, and for
 * every index except 6 it shows the give-up button after 1.8 seconds. Get runs user init for index
 * 6 and a rewarded video for the others; success opens the receive dialog, closes this one and
 * resets the windfall interval.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedPacketUI : MonoBehaviour
{
    public Button giveupBtn;
    public Button getBtn;
    public Sprite[] titleSpriteArr;
    public Sprite[] raidersSpriteArr;
    public Sprite[] GetSpriteArr;
    public Image titleImg;
    public Image methodImage;

    private int _index;
    System.Action _action;
    private int openRedPacketUICount = 0;

    public Text tipText;

    void Start()
    {
        giveupBtn.onClick.AddListener(OnClickGiveUpBtn);
        getBtn.onClick.AddListener(OnClickGetBtn);
    }

    private void OnEnable()
    {
        // Clicks on the get button stay blocked for 0.6 seconds after the dialog is enabled.
        getBtn.GetComponent<Image>().raycastTarget = false;
        GameCtrl.GetInstance().CheckShowInsterAD("red_packet", () =>
        {
            MySentManager.GetInstance().ShowFlowAd(0);
        });

        methodImage.gameObject.SetActive(false);

        LeanTween.delayedCall(0.6f, (res) =>
        {
            getBtn.GetComponent<Image>().raycastTarget = true;
        });

        // Give-up starts hidden; InitData shows it again later.
        giveupBtn.gameObject.SetActive(false);

        tipText.text = SuperHBManager.GetInstance().GetSuperTextShow();
    }

    void OnClickGetBtn()
    {
        JSONObject json = new JSONObject();

        // Index 4, or any other unlisted value, sends the video request with no "pos" field.
        if (_index != 6)
        {
            if (_index == 1)
            {
                json.AddField("pos", "login");
            }
            else if (_index == 2)
            {
                json.AddField("pos", "windfall");
            }
            else if (_index == 3)
            {
                json.AddField("pos", "bubble");
            }
            else if (_index == 5)
            {
                json.AddField("pos", "pass");
            }

            MySentManager.GetInstance().ADVideo(json, VideoRedPacketSuccess, () =>
            {
            });
        }
        else
        {
            // cpm is the ready reward ad's adsource_price truncated to an int, and stays 0 when
            // there is no ad or status. It is stored as firstEcpm only after user/init succeeds,
            // and a failure is only logged.
            int cpm = 0;

            if(AdController.GetInstance().rewardAd != null && AdController.GetInstance().rewardAd.checkAdStatus() != null)
            {
                cpm = (int)AdController.GetInstance().rewardAd.checkAdStatus().adsource_price;
            }

            RequestUtils.UserInit("user/init", cpm, (JSONObject res) =>
            {
                GameManager.GetInstance().GetGameData().data.firstEcpm = cpm;
                GameCtrl.GetInstance().OpenReceiveUI(res["remain_packet"].ToString(), res["remain_fake_packet"].ToString(), true, null, true);
                GameCtrl.GetInstance().CloseRedPacketUI();
                GameManager.GetInstance().SetWindFallTimeInterval(null);
            }, (int errCode, string err) =>
            {
                print("初始化失败");
            });
        }

        // The flow ad is hidden as soon as the request starts, whatever the outcome.
        MySentManager.GetInstance().HideFlowAd();
        
    }

    public void InitData(int index, System.Action action)
    {
        _action = action;
        _index = index;
        // index is 1-based, so it must lie within 1 and titleSpriteArr's length; index 6 needs at
        // least six sprites.
        titleImg.sprite = titleSpriteArr[index - 1];
        giveupBtn.gameObject.SetActive(false);
        
        if(index == 6)
        {
            getBtn.GetComponent<Image>().sprite = GetSpriteArr[0];
        }
        else
        {
            getBtn.GetComponent<Image>().sprite = GetSpriteArr[1];
        }

        if (_index != 6)
        {
            LeanTween.delayedCall(1.8f, (res) =>
            {
                giveupBtn.gameObject.SetActive(true);
            });
        }
    }

    /// <summary>
    /// For index 1, the login reward is marked as taken and saved as 1. The reward and fake_packet
    /// strings, with the stored _action, go to the receive dialog.
    /// </summary>
    private void VideoRedPacketSuccess(JSONObject json)
    {
        if (_index == 1)
        {
            GameManager.GetInstance().GetGameData().data.is_get_login_reward = true;
            SharedPreUtils.GetInstance().putInt("is_get_login_reward", System.Convert.ToInt32(GameManager.GetInstance().GetGameData().data.is_get_login_reward));
        }
        GameCtrl.GetInstance().OpenReceiveUI(json["reward"].ToString(), json["fake_packet"].ToString(), true, _action, true);
        GameCtrl.GetInstance().CloseRedPacketUI();
        GameManager.GetInstance().SetWindFallTimeInterval(null);
    }

    void OnClickGiveUpBtn()
    {
        GameCtrl.GetInstance().CloseRedPacketUI();
        GameManager.GetInstance().SetWindFallTimeInterval(null);

        GameManager.GetInstance().ShowInterAdByShowMainCount();

        MySentManager.GetInstance().HideFlowAd();
    }
}
