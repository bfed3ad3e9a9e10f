/*
 * Lucky-wheel screen. Enabling shows the remaining spins, then either an interstitial followed by
 * a banner, or a banner plus an interstitial preload; disabling removes the banner. The lottery
 * button plays a rewarded video, maps the reward to a wheel slot and spins there. It then opens
 * the reward screen, counts the spin and saves the count. _isRunning blocks new spins and the back
 * button until the spin ends or the video fails.
 */
using UnityEngine; 
using UnityEngine.UI;

/// <summary>
/// 转盘界面
/// </summary>
public class TurntableUI:MonoBehaviour {
	public Button btnBack;
    public Button startTurnBackBtn;
    public Text surplusCountText;
    public GameObject turntableitem;
    private JSONObject _turntableData;
    public GameObject chooseImg;
    public Text tipText;
    bool _isRunning;
    private void OnEnable()
	{
        chooseImg.SetActive(false);

        surplusCountText.text = (GameManager.GetInstance().GetGameData().config.wheel_limit - GameManager.GetInstance().GetGameData().data.cur_wheel_count).ToString();

        if (MySentManager.GetInstance().isReadyToShow(EnumClass.AdType.INTERSTITIAL))
        {
            GameCtrl.GetInstance().CheckShowInsterAD("wheel", () => {
                AdController.GetInstance().bannerAd.showBannerAd(0);
            });
        }
        else
        {
            AdController.GetInstance().bannerAd.showBannerAd(0);
            AdController.GetInstance().interAd.LoadInterAd();
        }
        tipText.text = SuperHBManager.GetInstance().GetSuperTextShow();
    }

    void OnDisable()
    {
        AdController.GetInstance().bannerAd.removeBannerAd();
    }

    void Start()
    {
        // Start runs once, so these listeners are never added twice.
        btnBack.onClick.AddListener(OnClickBackBtn);
        startTurnBackBtn.onClick.AddListener(OnClickLotteryBtn);
    }

    void OnLoadTurntableDataSuccess(object param)
    {
    }

    private void OnClickBackBtn()
    {
        if (_isRunning) return;
        GameCtrl.GetInstance().CloseLuckyTurntableUI();
        GameManager.GetInstance().ShowInterAdByShowMainCount();
    }
    private void OnClickLotteryBtn() {
		Constant.ButtonPlayAnimation(startTurnBackBtn.gameObject);
        if (Constant.GetSurplusWheelCount() <= 0)
        {
            GameCtrl.GetInstance().OpenToastUI("转盘次数已用完！！！");
            return;
        }
        if (!_isRunning)
        {
            _isRunning = true;
            JSONObject pos = new JSONObject();
            pos.AddField("pos", "wheel");
            // The failure callback clears _isRunning so the button works again.
            MySentManager.GetInstance().ADVideo(pos, DoLottery, () => {
                _isRunning = false;
            });
        }
    }

    void DoLottery(JSONObject result)
    {
        // Stores the wheel slot for the reward under pos, which StartRun reads.
        result.AddField("pos", Constant.GetWheelIndex(result["reward"].ToInt()));
        StartRun(result);
    }

    public void StartRun(JSONObject res = null)
    {
        chooseImg.SetActive(false);
        int dest = res["pos"].ToInt();
        // rotaZ becomes the turn back to 0 degrees; then 2520, seven full turns, is subtracted and
        // 60 per slot is added. Example: at 90 degrees and slot 2, 270 - 2520 + 120 = -2130,
        // ending at 120 degrees.
        float rotaZ = turntableitem.transform.localRotation.eulerAngles.z % 360;
        rotaZ = rotaZ > 0 ? (360 - rotaZ) : (-rotaZ);
        LeanTween.rotateAroundLocal(turntableitem, Vector3.forward, rotaZ - 2520 + 60 * dest, 4)
            .setEaseInOutQuad()
            .setOnComplete(() =>
            {
                LeanTween.delayedCall(turntableitem,0.2f, () => {
                    chooseImg.SetActive(true);
                    GameCtrl.GetInstance().OpenReceiveUI(res["reward"].ToString(), res["fake_packet"].ToString(),true, null, true);
                    // The count is raised and saved only after the spin has finished.
                    GameManager.GetInstance().GetGameData().data.cur_wheel_count++;
                    SharedPreUtils.GetInstance().putInt("cur_wheel_count", GameManager.GetInstance().GetGameData().data.cur_wheel_count);
                    surplusCountText.text = (GameManager.GetInstance().GetGameData().config.wheel_limit - GameManager.GetInstance().GetGameData().data.cur_wheel_count).ToString();
                    _isRunning = false;
                });
            });
    }
}
