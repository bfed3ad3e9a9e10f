/*
 * Drives the main screen of a star-clearing level game. It shows balances, energy, score and level
 * on UI widgets, and turns button clicks into calls on GameCtrl, GameManager and other singletons.
 * Most updates arrive as named EventBus events. These are registered in OnEnable and removed in
 * OnDisable, so other components refresh this screen by emitting strings rather than calling it.
 * Start wires the buttons, caches GameData and starts two one-second InvokeRepeating loops:
 * StartTimeDown for the hint finger, and TimeDown for energy regeneration, server pings, tap-bar
 * decay and the day-change report. A round ends in NoObjEliminate, which adds the leftover-star
 * bonus, compares the score with the level target and hands off to Pass, whose path depends on
 * GameManager.isApprove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// These public references are expected to be set on the component; among the handlers, only
/// RefreshHeadIcon checks its target (headIcon) for null.
/// </summary>
public class MainUI : MonoBehaviour {

    //顶部Lab
    public GameObject topLabs;
    //提现按钮obj
    public GameObject withdrawObj;
    //头像
    public Image headIcon;
    //红包余额
    public Text redMoneyText;
    //红包提现按钮
    public Button redCashOutBtn;
    //金币余额
    public Text goldMoneyText;
    //金币提现按钮
    public Button goldCashOutBtn;
    //体力
    public Text energyText;
    //加加体力按钮
    public Button addEnergyBtn;
    //体力恢复时间
    public Text timeText;

    //下方Obj
    public GameObject downObj;

    //当前等级
    public Text curLvText;
    //下面的滚动条
    public Scrollbar curLvScroll;
    //目标分数
    public Text targetScoreText;
    //当前分数
    public Text curScoreText;
    //当前选中的个数和对应加的分数
    public Text currentSelectTips;
    /// <summary>
    /// Shows the combo sprite chosen by RefreshDesState, which indexes combos with the count
    /// carried by the event, so combos needs an entry for every count that is emitted.
    /// </summary>
    public Image comboImage;
    //连击图片
    public Sprite[] combos;

    //中间要显示的对象
    public GameObject midLabs;
    //中间显示的当前关卡
    public Text midLevelLab;
    //中间显示的目标分数
    public Text midTargetLab;

    //左下角最后奖励对象了
    public GameObject endReward;
    //红包秘籍按钮
    public Button redMethodBtn;
    //底部任务按钮
    public Button taskBtn;
    //转盘按钮
    public Button turntableBtn;

    //在线奖励按钮
    public Button onlineRewardBtn;
    //小视频红包按钮
    public Button smallVideoBtn;
    public GameObject smallVideoRedDot;
    public Text smallVideoSurplusText;

    //新闻按钮
    public Button newsBtn;
    /// <summary>
    /// Badge and number for the news button, both set by RefreshSmallVideoSurplus.
    /// </summary>
    public GameObject newsRedDot;
    public Text newsSurplusText;

    //在线奖励冷却遮罩
    public Image onLineRewardIntervalMask;
    //冷却时间
    private int onLineRewardIntervalTime = 0;
    /// <summary>
    /// Shows the remaining cooldown, formatted by Constant.FormatTime, while the mask is visible.
    /// </summary>
    public Text onlineRewardIntervalText;

    //超级红包按钮
    public Button superHBBtn;
    //超级红包进度
    public Image progressImg;
    /// <summary>
    /// Shows finished/total for the super red packet and is cleared once today's packet is taken.
    /// </summary>
    public Text progressText;
    /// <summary>
    /// Shown only after today's super red packet is claimed, in place of the progress text.
    /// </summary>
    public Text getText;

    //主界面要显示的当前分数
    public Text endLeaveLab;//玛卡巴卡
    /// <summary>
    /// Leftover-star count, written by NoObjEliminate at the end of a round.
    /// </summary>
    public Text endLeaveNumLab;//玛卡巴卡
    /// <summary>
    /// Label for the leftover-star bonus; the bonus value itself goes into rewardNumLab.
    /// </summary>
    public Text rewardLab;//三克油
    public Text rewardNumLab;//三克油

    //第二个界面  体力不足显示的
    public GameObject contentObj;
    //继续游戏
    public Button continuePassBtn;
    //通关text
    public Image passImg;
    //通关text
    public Sprite[] passSps;
    //等级分数
    public Text lvScoreText;
    //点击倒计时
    private int downtime;
    //点击领取
    public Button clickToReceiveBtn;
    //手指地方的一个隐藏按钮形成 加速
    public GameObject hand;
    /// <summary>
    /// Its world position is where the energy-release effect plays on each tap of
    /// clickToReceiveBtn.
    /// </summary>
    public GameObject accelerateEnergyPos;
    /// <summary>
    /// Start point of the coin fly effect when the tap bar pays out.
    /// </summary>
    public GameObject energyFlyObj;
    //体力恢复的进度条
    public Scrollbar receiveScroll;

    /// <summary>
    /// Hidden together with the withdraw and bottom areas when isApprove is set.
    /// </summary>
    public GameObject bubbleParent;
    /// <summary>
    /// Bubble slots; slot i is driven by the bubbleList entry whose index is i.
    /// </summary>
    public RandomRewardBtn[] bubbleArr;

    /// <summary>
    /// Per-slot countdowns built by SetBubble. Each entry's index picks a bubbleArr slot, and its
    /// downtime counts the seconds until that slot appears.
    /// </summary>
    List<GameData.Bubble> bubbleList = new List<GameData.Bubble>();
    /// <summary>
    /// Assigned in Start, so every handler that reads it (bubbles, online reward, money text)
    /// relies on Start having run; Unity calls OnEnable, which registers the events, before Start.
    /// </summary>
    private GameData gameData;
    //时间倒计时
    private int time = 300;
    //请求时间
    private int request_interval = 30;
    // Use this for initialization
    void Start()
    {
        // Runs first so that in approve state the bubble, withdraw and bottom areas are hidden
        // before anything else is shown.
        ChangeApproveState();
        redCashOutBtn.onClick.AddListener(OnClickRedCashOutBtn);
        goldCashOutBtn.onClick.AddListener(OnClickGoldCashOutBtn);
        turntableBtn.onClick.AddListener(OnClickTurntableBtn);
        taskBtn.onClick.AddListener(OnClickTaskBtn);
        onlineRewardBtn.onClick.AddListener(OnClickOnlineRewardBtn);
        redMethodBtn.onClick.AddListener(OnClickRedMethodBtn);
        clickToReceiveBtn.onClick.AddListener(OnClickToReceiveBtn);
        addEnergyBtn.onClick.AddListener(OnClickEnergyBtn);
        //点击进入游戏按钮
        continuePassBtn.onClick.AddListener(OnClickContinuePassBtn);

        //小视频红包点击
        smallVideoBtn.onClick.AddListener(OnClickSmallVideoBtn);
        //新闻按钮点击
        newsBtn.onClick.AddListener(OnClickNewsBtn);
        //超级红包按钮点击
        superHBBtn.onClick.AddListener(OnClickSuperHBBtn);
        // Cached here and read by SetBubble, the bubble timers, the online reward and
        // RefreshMoneyCount.
        gameData = GameManager.GetInstance().GetGameData();
        // Starts an endless 2.5-second loop that sways one random bubble on each pass.
        BubblePlayAnimation();
        PlayFingerAnim();
        // Both loops start at once (zero delay) and tick once per second for the life of the
        // component.
        InvokeRepeating("StartTimeDown", 0, 1);
        InvokeRepeating("TimeDown", 0, 1);
        // Fills the energy label at startup; after this it is refreshed only through the
        // --refresh-energy-- event.
        RefreshEnergy();
    }

    /// <summary>
    /// 点击超级红包按钮
    /// </summary>
    private void OnClickSuperHBBtn()
    {
        // A TodayIsGetSuperHB of 1 means today's super red packet is already claimed; any other
        // value opens the super red packet UI.
        if (SuperHBManager.GetInstance().TodayIsGetSuperHB == 1)
        {
            GameCtrl.GetInstance().OpenToastUI("超级红包已领取，请明日再来！");
            return;
        }
        GameCtrl.GetInstance().OpenSuperHBUI();
    }

    /// <summary>
    /// 点击小视频红包按钮
    /// </summary>
    private void OnClickSmallVideoBtn()
    {
        InformationManager.OpenInformation();
    }

    /// <summary>
    /// 点击新闻按钮
    /// </summary>
    private void OnClickNewsBtn()
    {
        // While FristNewGetAward is 0, the click only emits --show-news-guide--, which
        // ShowNewsGuide handles by opening the guide; after that, it opens the information feed
        // like the small-video button.
        if (AndroidBX_AwardData.FristNewGetAward == 0) EventBus.GetInstance().Emit("--show-news-guide--");
        else InformationManager.OpenInformation();
    }

    //继续游戏
    private void OnClickContinuePassBtn() {
        //判断当前体力是否大于1 继续
        if (GameManager.GetInstance().energy > 0) {
            // Spends one energy point to replay. The new value is saved locally under cur_energy,
            // broadcast so RefreshEnergy redraws the label, and patched to the server.
            GameManager.GetInstance().energy--;
            SharedPreUtils.GetInstance().putInt("cur_energy", GameManager.GetInstance().energy);
            EventBus.GetInstance().Emit("--refresh-energy--");

            JSONObject data = new JSONObject();
            data.AddField("energy", GameManager.GetInstance().energy);
            RequestUtils.GamePatch("game/patchData", data);       
            // Restarts the current level: InitMidData redraws the labels and rebuilds the star
            // board for GameManager.lv.
            InitMidData(GameManager.GetInstance().lv);
            contentObj.SetActive(false);
        } else {
            // With no energy left, it opens the same pass UI (mode 3) as the add-energy button.
            GameCtrl.GetInstance().OpenPassUI(3);
        }
    }

    /// <summary>
    /// Every listener added here is removed with the same name and handler in OnDisable; the two
    /// lists must stay matched, or a handler remains registered after the object is disabled.
    /// </summary>
    void OnEnable()
    {
        //刷新我们对应等级 当前等级的界面
        EventBus.GetInstance().AddListener("--refresh-score--", RefreshScore);
        EventBus.GetInstance().AddListener("--refresh-lv--", InitLevelData);
        EventBus.GetInstance().AddListener(EventDef.START_GAME, InitMidData);
        EventBus.GetInstance().AddListener("--no-obj-eliminate--", NoObjEliminate);
        EventBus.GetInstance().AddListener("--reset-redpacket-time--", SetBubble);
        EventBus.GetInstance().AddListener("--refresh-des-state--", RefreshDesState);
        EventBus.GetInstance().AddListener("--refresh-money-count--", RefreshMoneyCount);
        EventBus.GetInstance().AddListener("--refresh-head-icon--", RefreshHeadIcon);
        EventBus.GetInstance().AddListener("--change-approve-state--" ,ChangeApproveState);
        EventBus.GetInstance().AddListener("--refresh-energy--", RefreshEnergy);
        EventBus.GetInstance().AddListener("--show-contentobj--", ShowContentObj);
        EventBus.GetInstance().AddListener("--refresh-small-video-surplus--", RefreshSmallVideoSurplus);
        EventBus.GetInstance().AddListener("--show-news-guide--", ShowNewsGuide);
        EventBus.GetInstance().AddListener("--refresh-super-hb-fill--", RefreshSuperHBFill);
        EventBus.GetInstance().AddListener("--refresh-pass-cashout-tip--", RefreshPassCashOutTip);
    }

    //刷新超级红包进度
    private void RefreshSuperHBFill(object obj)
    {
        Debug.Log("SuperHBManager    " + SuperHBManager.GetInstance().TodayIsGetSuperHB);
        // Once the packet is claimed, the bar is shown full and the get text replaces the counter.
        if (SuperHBManager.GetInstance().TodayIsGetSuperHB == 1)
        {
            progressImg.fillAmount = 1;
            progressText.text = "";
            getText.gameObject.SetActive(true);
            return;
        }
        int finishCount = SuperHBManager.GetInstance().cur_finish_count;
        int totalCount = SuperHBManager.GetInstance().count;
        // The cast to float keeps the ratio fractional: 2 finished of 5 gives 0.4.
        progressImg.fillAmount = (float)finishCount / totalCount;
        // The shown count is capped at the total, so 6 finished of 5 reads 5/5.
        progressText.text = string.Format("{0}/{1}", finishCount > totalCount ? totalCount : finishCount, totalCount);
        getText.gameObject.SetActive(false);
    }

    private void ShowNewsGuide(object obj)
    {
        // Rechecks the flag, so emitting --show-news-guide-- after the first news reward opens
        // nothing.
        if (AndroidBX_AwardData.FristNewGetAward == 0)
        {
            GameCtrl.GetInstance().OpenNewsGuideUI();
        }
    }

    private void RefreshSmallVideoSurplus(object obj) {
        // Remaining news rewards today are rwardMax minus DayGetNumber_news: with 10 and 7 the
        // news badge shows 3, and at zero or below the badge is hidden.
        int surplus = InformationManager.rwardMax - AndroidBX_AwardData.GetBXData().DayGetNumber_news;
        if (surplus > 0)
        {
            newsRedDot.SetActive(true);
            newsSurplusText.text = surplus.ToString();
        }
        else
        {
            newsRedDot.SetActive(false);
        }
    }

    //展示体力公用界面
    private void ShowContentObj(object obj) {
        contentObj.SetActive(true);
    }

    //刷新头像
    private void RefreshHeadIcon(object obj) {
        // Loads the avatar from its URL through a callback; a null sprite or a missing headIcon
        // leaves the image unchanged.
        MySentManager.GetInstance().LoadImageByURL(GameManager.GetInstance().GetGameData().playerInfo.avatar, (Sprite s) => {
            if (s != null && headIcon != null)
            {
                headIcon.sprite = s;
            }
        });
    }

    private void RefreshMoneyCount(object obj) {
        // fake_packet is stored in ten-thousandths of a yuan: 12345 becomes 1.2345 and shows as
        // 1.23元 with F2.
        redMoneyText.text = string.Format("{0}元", (gameData.data.fake_packet / 10000f).ToString("F2"));
        // total_packet is shown as a raw integer with no scaling.
        goldMoneyText.text = gameData.data.total_packet.ToString();
    }

    //刷新连击效果
    private void RefreshDesState(object obj) {
        // The event carries the combo count boxed as an int, and it indexes combos directly.
        int count = (int)obj;
        comboImage.sprite = combos[count];
        // Cancels any fade still running, resets to fully opaque, then fades to transparent over
        // two seconds, so a new combo restarts the fade instead of stacking tweens.
        if(LeanTween.isTweening(comboImage.gameObject))
        {
            LeanTween.cancel(comboImage.gameObject);
        }
        comboImage.color = new Color32(255,255,255,255);
        LeanTween.alpha(comboImage.rectTransform, 0.0f, 2);
    }

    /// <summary>
    /// Mirrors OnEnable, removing each listener by the same name and delegate.
    /// </summary>
    void OnDisable()
    {
        EventBus.GetInstance().RemoveListener("--reset-redpacket-time--", SetBubble);
         EventBus.GetInstance().RemoveListener("--refresh-lv--", InitLevelData);   
        EventBus.GetInstance().RemoveListener("--refresh-score--", RefreshScore);
        EventBus.GetInstance().RemoveListener(EventDef.START_GAME, InitMidData);
        EventBus.GetInstance().RemoveListener("--no-obj-eliminate--", NoObjEliminate);
        EventBus.GetInstance().RemoveListener("--refresh-des-state--", RefreshDesState);
        EventBus.GetInstance().RemoveListener("--refresh-money-count--", RefreshMoneyCount);
        EventBus.GetInstance().RemoveListener("--refresh-head-icon--", RefreshHeadIcon);
        EventBus.GetInstance().RemoveListener("--change-approve-state--", ChangeApproveState);
        EventBus.GetInstance().RemoveListener("--refresh-energy--", RefreshEnergy);
        EventBus.GetInstance().RemoveListener("--show-contentobj--", ShowContentObj);
        EventBus.GetInstance().RemoveListener("--refresh-small-video-surplus--", RefreshSmallVideoSurplus);
        EventBus.GetInstance().RemoveListener("--show-news-guide--", ShowNewsGuide);
        EventBus.GetInstance().RemoveListener("--refresh-super-hb-fill--", RefreshSuperHBFill);
        EventBus.GetInstance().RemoveListener("--refresh-pass-cashout-tip--", RefreshPassCashOutTip);
    }

    //播放手指动画
    private void PlayFingerAnim() {
        // Cancelling first keeps a single loop alive if this is called again. Each cycle scales
        // the finger to 1.2 over one second and back over one second, and the inner callback
        // starts the next cycle.
        LeanTween.cancel(hand);
        LeanTween.scale(hand, Vector3.one*1.2f, 1).setOnComplete(() => {
            LeanTween.scale(hand, Vector3.one, 1).setOnComplete(() => {
                PlayFingerAnim();
            });
        });
    }


    /// <summary>
    /// 点击红包提现按钮
    /// </summary>
    private void OnClickRedCashOutBtn()
    {
        // The red and gold withdraw buttons both open the same withdraw UI.
        GameCtrl.GetInstance().OpenWithdrawUI();
    }

    /// <summary>
    /// 点击金币提现按钮
    /// </summary>
    private void OnClickGoldCashOutBtn()
    {
        GameCtrl.GetInstance().OpenWithdrawUI();
    }


    /// <summary>
    /// 点击转盘按钮
    /// </summary>
    private void OnClickTurntableBtn()
    {
        GameCtrl.GetInstance().OpenLuckyTurntableUI();
    }

    /// <summary>
    /// 点击任务按钮
    /// </summary>
    private void OnClickTaskBtn()
    {
        Debug.Log("点击任务按钮");
    }

    /// <summary>
    /// 点击红包秘籍按钮
    /// </summary>
    private void OnClickRedMethodBtn()
    {
        Debug.Log("点击红包秘籍按钮");
    }

    //审核状态
    public void ChangeApproveState(object ob = null)
    {
        // Only hides these areas; nothing here shows them again when isApprove is false.
        if (GameManager.GetInstance().isApprove)
        {
            bubbleParent.SetActive(false);
            withdrawObj.SetActive(false);
            downObj.SetActive(false);
        }
    }

    /// <summary>
    /// 点击领取
    /// </summary>
    private void OnClickToReceiveBtn()
    {
        // Each tap plays the energy effect, shows the tap bar until five seconds after the last
        // tap (the cancel restarts that timer), and pulses the button.
        Vector3 pos = accelerateEnergyPos.GetComponent<Transform>().position;
        EffectsManager.GetInstance().PlayEnergyReleaseAni(pos);
        receiveScroll.gameObject.SetActive(true);
        LeanTween.cancel(receiveScroll.gameObject);
        LeanTween.delayedCall(receiveScroll.gameObject, 5, () => {
            receiveScroll.gameObject.SetActive(false);
        });
        LeanTween.scale(clickToReceiveBtn.gameObject, Vector3.one * 1.2f, 0.05f).setOnComplete(() => {
            LeanTween.scale(clickToReceiveBtn.gameObject, Vector3.one, 0.1f).setOnComplete(() => {
            });
        });
        // manual_add_energy_value counts recent taps, and TimeDown lowers it by one per second, so
        // the bar fills only if taps outpace the decay.
        AccelerateManager.GetInstance().manual_add_energy_value++;
        // The bar fill is taps over config.egg_energy_click_times: with 10 required, the 4th tap
        // gives 0.4.
        receiveScroll.size = (float)AccelerateManager.GetInstance().manual_add_energy_value / (float)GameManager.GetInstance().GetGameData().config.egg_energy_click_times;
        // The mid-way reward fires on the tap count equal to manual_random_value, and
        // isGetReceiveReward blocks a repeat until the bar completes.
        if (AccelerateManager.GetInstance().manual_add_energy_value == AccelerateManager.GetInstance().manual_random_value && !AccelerateManager.GetInstance().isGetReceiveReward)
        {
            AccelerateManager.GetInstance().isGetReceiveReward = true;
            // Defaults to 0 when no reward is prepared, which leads to the tips UI branch.
            int accTipsState = 0;
            if (AccelerateManager.GetInstance().CurReceoveRewards != null)
            {
                accTipsState = AccelerateManager.GetInstance().CurReceoveRewards.acc_tips_state;
            }
            // State 3 shows an interstitial ad and returns, skipping the full-bar check and the
            // finger reset below.
            if (accTipsState == 3)
            {
                MySentManager.GetInstance().ShowInsterAd();
                return;
            }
            else if (accTipsState == 2)
            {
                // State 2 pays at once: a coin fly and counter animation, then ad/packet on the
                // server, whose remain_packet replaces the local total_packet.
                int rewards = AccelerateManager.GetInstance().CurReceoveRewards.rewards;
                EffectsManager.GetInstance().PlayFlyEggOrCoin(energyFlyObj.transform.position, false, () =>
                {
                    GameManager.GetInstance().PlayCoinNumTextJumpAnimation(rewards, false, () => { });
                    EffectsManager.GetInstance().PlayAddCoinTextEffect(rewards);

                });

                RequestUtils.AdPacket("ad/packet", rewards, (JSONObject res) =>
                {
                    Debug.Log("添加成功!");
                    GameManager.GetInstance().GetGameData().data.total_packet = res["remain_packet"].ToInt();
                }, (int errcode, string err) =>
                {
                    GameCtrl.GetInstance().OpenToastUI(err);
                });
            }
            else {
                // Any other state opens the accelerate tips UI with the prepared reward.
                GameCtrl.GetInstance().OpenAccelerateTipsUI(AccelerateManager.GetInstance().CurReceoveRewards);
            }
        }
        // The bar is full when taps equal egg_energy_click_times. Counter and bar reset, and a
        // prepared reward whose state is neither 1 nor 2 is paid here the same way state 2 is paid
        // mid-way.
        if (receiveScroll.size == 1) {
            receiveScroll.size = 0;
            AccelerateManager.GetInstance().manual_add_energy_value = 0;
            if (AccelerateManager.GetInstance().CurReceoveRewards != null &&
                AccelerateManager.GetInstance().CurReceoveRewards.acc_tips_state != 1
                && AccelerateManager.GetInstance().CurReceoveRewards.acc_tips_state != 2)
            {
                int rewards = AccelerateManager.GetInstance().CurReceoveRewards.rewards;
                EffectsManager.GetInstance().PlayFlyEggOrCoin(energyFlyObj.transform.position, false, () =>
                {
                    GameManager.GetInstance().PlayCoinNumTextJumpAnimation(rewards, false, () => { });
                    EffectsManager.GetInstance().PlayAddCoinTextEffect(rewards);

                });
                RequestUtils.AdPacket("ad/packet", rewards, (JSONObject res) =>
                {
                    Debug.Log("添加成功!");
                    GameManager.GetInstance().GetGameData().data.total_packet = res["remain_packet"].ToInt();
                }, (int errcode, string err) =>
                {
                    GameCtrl.GetInstance().OpenToastUI(err);
                });
            }
            // Clears the once-per-cycle flag, counts the finished cycle in cur_receive_count
            // (saved locally) and asks AccelerateManager to prepare the next reward.
            AccelerateManager.GetInstance().isGetReceiveReward = false;
            GameManager.GetInstance().GetGameData().data.cur_receive_count++;
            SharedPreUtils.GetInstance().putInt("cur_receive_count", GameManager.GetInstance().GetGameData().data.cur_receive_count);
            AccelerateManager.GetInstance().InitPopupReward(false);
        }
        // Every tap that gets this far hides the hint finger and restarts its 60-second countdown.
        SetTimeDown();
    }

    //开始加速时间计算 倒计时
    private void StartTimeDown()
    {
        // Does nothing until config and a non-empty finger_tap list exist.
        if (GameManager.GetInstance().GetGameData().config != null && GameManager.GetInstance().GetGameData().finger_tap != null && GameManager.GetInstance().GetGameData().finger_tap.Count > 0)
        {
            // Once finished cycles exceed the finger_tap entries, the finger stays hidden: with 3
            // entries, the 4th completed cycle ends it.
            if (GameManager.GetInstance().GetGameData().data.cur_receive_count > GameManager.GetInstance().GetGameData().finger_tap.Count)
            {
                hand.SetActive(false);
                return;
            }
            // downtime starts at 0, so the first tick shows the finger at once; after a tap it
            // reappears when the 60 seconds run out.
            downtime--;
            if (downtime <= 0)
            {
                hand.SetActive(true);
            }
        }
    }
    //设置倒计时为60秒
    private void SetTimeDown()
    {
        downtime = 60;
        hand.SetActive(false);
    }


    private void NoObjEliminate(object obj) {
        // Leftover stars give a bonus of 2000 - 20·n²: 3 left gives 1820 and 9 gives 380, while 10
        // or more give 0, the same value the formula reaches at 10.
        int haveCount = GameManager.GetInstance().HaveStar();
        int getsorce = 0;
        if (haveCount < 10)
        {
            endLeaveLab.text = "剩余";
            endLeaveNumLab.text = haveCount.ToString();  
            getsorce =  2000 - haveCount * 20 * haveCount;
            rewardLab.text = "奖励";
            rewardNumLab.text = getsorce.ToString();
        }
        else
        {
            endLeaveLab.text = "剩余";
            endLeaveNumLab.text = haveCount.ToString();
            getsorce = 0;
            rewardLab.text = "奖励";
            rewardNumLab.text = getsorce.ToString();
        }

        #region 不可点击设置
        // The five top buttons stop taking clicks while the end-of-round panel slides, and are
        // re-enabled in the slide callback.
        redCashOutBtn.GetComponent<Image>().raycastTarget = false;
        goldCashOutBtn.GetComponent<Image>().raycastTarget = false;
        turntableBtn.GetComponent<Image>().raycastTarget = false;
        onlineRewardBtn.GetComponent<Image>().raycastTarget = false;
        addEnergyBtn.GetComponent<Image>().raycastTarget = false;
        #endregion

        // Slides endReward to x = 0 over one second; stars are cleared and the bonus applied only
        // after the slide completes.
        LeanTween.cancel(endReward);
        LeanTween.moveX(endReward, 0, 1).setOnComplete(() => {
            LeanTween.alpha(endReward, -1080, 1).setOnComplete(() => {
                // Parks the panel off to the right at x = 1080 for the next round.
                endReward.GetComponent<RectTransform>().anchoredPosition = new Vector2(1080, 0);
            });
            redCashOutBtn.GetComponent<Image>().raycastTarget = true;
            goldCashOutBtn.GetComponent<Image>().raycastTarget = true;
            turntableBtn.GetComponent<Image>().raycastTarget = true;
            onlineRewardBtn.GetComponent<Image>().raycastTarget = true;
            addEnergyBtn.GetComponent<Image>().raycastTarget = true;

            AudioCtrl.GetInstance().PlayClearAudio();
            GameManager.GetInstance().DestoryStars();
            // Counts the score text up by the bonus over one second, then reads the final score
            // back from the text, so curScoreText must hold a plain integer.
            JumpTextNum(curScoreText, int.Parse(curScoreText.text), getsorce, () => {
                GameManager.GetInstance().score = int.Parse(curScoreText.text);
                // Reaching the level target advances lv, saves it under cur_lv and patches it to
                // the server before Pass(true); otherwise the same level is replayed through
                // Pass(false).
                if (GameManager.GetInstance().score >= LevelDataMgr.GetInstance().GetLevelScore(GameManager.GetInstance().lv))
                {
                    GameManager.GetInstance().lv++;
                    SharedPreUtils.GetInstance().putInt("cur_lv", GameManager.GetInstance().lv);
                    lvScoreText.text = string.Format("获得{0}分", GameManager.GetInstance().score);
                    JSONObject data = new JSONObject();
                    data.AddField("lv", GameManager.GetInstance().lv);

                    RequestUtils.GamePatch("game/patchData", data,  (JSONObject res) => {
                        Debug.Log("设置成功");
                    }, (int errcode, string err) => {
                        Debug.Log("设置失败");
                    });
                    Pass(true);
                    AudioCtrl.GetInstance().PlayWinAudio();
                }
                else {
                    Debug.Log("重新开始本关卡");
                    lvScoreText.text = string.Format("获得{0}分", GameManager.GetInstance().score);
                    Pass(false);
                }
            });
        });
    }

    //通关后了
    private void Pass(bool ispass) {
       // In approve state, a pass or fail banner slides in, energy is spent and the score reset,
       // then InitMidData starts lv, which is the next level after a pass and the same level after
       // a fail.
       if(GameManager.GetInstance().isApprove) {
            if (ispass)
            {
                passImg.sprite = passSps[0];
            }
            else {
                passImg.sprite = passSps[1];
            }
            // SetNativeSize fits the image to whichever sprite was chosen.
            passImg.SetNativeSize();

            GameManager.GetInstance().energy--;
            SharedPreUtils.GetInstance().putInt("cur_energy", GameManager.GetInstance().energy);
            EventBus.GetInstance().Emit("--refresh-energy--");
            GameManager.GetInstance().score = 0;
            LeanTween.cancel(passImg.gameObject);
            LeanTween.moveX(passImg.gameObject, 0, 1).setOnComplete(() => {
                LeanTween.alpha(passImg.gameObject, -1080, 1).setOnComplete(() => {
                    passImg.GetComponent<RectTransform>().anchoredPosition = new Vector2(1080, 0);
                    InitMidData(GameManager.GetInstance().lv);
                });
            
            });
        }
        else {
            if (ispass)
            {
                //弹出提现界面
                if (GameManager.GetInstance().GetGameData().data.fake_packet < GameManager.GetInstance().GetGameData().config.red_max_limit)
                {

                    // Below config.red_max_limit, the reward is offered as red_reward in the
                    // second argument; at or above it, gold_reward goes in the first. Closing the
                    // receive UI opens the pass UI in mode 1.
                    GameCtrl.GetInstance().OpenReceiveUI("0", GameManager.GetInstance().GetGameData().config.red_reward.ToString(), false, () =>{
                        GameCtrl.GetInstance().OpenPassUI(1);
                    }, true);
                }
                else
                {
                    GameCtrl.GetInstance().OpenReceiveUI(GameManager.GetInstance().GetGameData().config.gold_reward.ToString(), "0", false, () => {
                        GameCtrl.GetInstance().OpenPassUI(1);
                    }, true);
                }
            }
            else
            {
                //未达目标：分数清零，显示继续游戏重玩本关
                GameManager.GetInstance().score = 0;
                // ShowContentObj handles this by showing the continue panel, whose button spends
                // energy to replay the level.
                EventBus.GetInstance().Emit("--show-contentobj--");
            }
        }
    }

    private void RefreshScore(object count) {
        // The score for clearing count stars is (10 + (count - 2) * 5) * count: 2 stars give 20, 3
        // give 45 and 5 give 125.
        int addScore = (10 + ((int)count - 2) * 5)*(int)count;
        GameManager.GetInstance().score += addScore;
        curScoreText.text = GameManager.GetInstance().score.ToString();
        if (GameManager.GetInstance().isApprove)
        {
            // In approve state, the count and score pop up and fade out over one second; otherwise
            // this text holds the withdraw tip.
            currentSelectTips.text = string.Format("{0} 星星 {1}", count, addScore);
            currentSelectTips.gameObject.SetActive(true);
            if (LeanTween.isTweening(currentSelectTips.gameObject)) {
                LeanTween.cancel(currentSelectTips.gameObject);
            }
            currentSelectTips.color = new Color32(255, 255, 255, 255);
            LeanTween.alphaText(currentSelectTips.rectTransform, 0.0f, 1);
        }
        // The level bar tweens over one second from its current size to score / maxLvScore.
        LeanTween.value(curLvScroll.gameObject, curLvScroll.size, (float)GameManager.GetInstance().score / LevelDataMgr.GetInstance().maxLvScore, 1f).setOnUpdate((float val) => { curLvScroll.size = val; });
    }

    /// <summary>
    /// 文本变化动画
    /// </summary>
    /// <param name="text"></param>
    /// <param name="action"></param>
    private void JumpTextNum(Text text, int curNum, int addNum, Action action)
    {
        // Tweens from curNum to curNum + addNum, writing the truncated value each frame: 1500 plus
        // 380 ends at 1880. The cancel keeps a new call from racing an older tween on the same
        // text.
        int newNum = addNum + curNum;
        float duration = 1;
        LeanTween.cancel(text.gameObject);
        LeanTween.value(text.gameObject, f => text.text = ((int)f).ToString(), curNum, newNum, duration).setOnComplete(() =>
        {
            if (action != null)
            {
                // The callback runs only after the full count, which NoObjEliminate relies on to
                // read the final score.
                action();
            }
        });
    }

    public void InitLevelData(object lv)
    {
        // lv arrives boxed as an int from events or callers and fills the level label, target
        // score and current score.
        curLvText.text = string.Format("第{0}关",lv);
        targetScoreText.text = LevelDataMgr.GetInstance().GetLevelScore((int)lv).ToString();
        curScoreText.text = GameManager.GetInstance().score.ToString();
        // In approve state the tip is hidden; otherwise the withdraw tip is refreshed through its
        // event.
        if (GameManager.GetInstance().isApprove)
        {
            currentSelectTips.gameObject.SetActive(false);

            return;
        }
        EventBus.GetInstance().Emit("--refresh-pass-cashout-tip--");
    }

    private void RefreshPassCashOutTip(object obj)
    {
        // Compares the pass level needed for the next withdrawal (withDraw + 1) with the current
        // level; once lv is above it, the tip shows the amount for withDraw.
        if (CashDataManager.GetInstance().GetPassLVByCashId(GameManager.GetInstance().GetGameData().data.withDraw + 1) < GameManager.GetInstance().lv)
        {
            currentSelectTips.text = string.Format("已达提现条件,可提现{0}元", CashDataManager.GetInstance().GetItemAmountById(GameManager.GetInstance().GetGameData().data.withDraw));
        }
        else
        {
            // Otherwise the tip shows the levels still needed, GetTargetLv - lv + 1: with target 5
            // and lv 3, that is 3.
            currentSelectTips.text = string.Format("再过<color=#ffdd00>{0}关</color>即可提现<color=#ffdd00>{1}元</color>", (CashDataManager.GetInstance().GetTargetLv() - GameManager.GetInstance().lv + 1), CashDataManager.GetInstance().GetMoneyAmount());
        }
    }
    /// <summary>
    /// 初始化中间关卡信息
    /// </summary>
    public void InitMidData(object lv)
    {
        InitLevelData(lv);
        // Level 1 skips the banner and builds the star board at once. Later levels slide the
        // banner in, fade it, park it back at x = 1080 and only then build the board, about two
        // seconds later.
        if ((int)lv == 1)
        {
            curLvScroll.size = 0;
            GameManager.GetInstance().CreateStarList();
        }
        else
        {
            midLevelLab.text = string.Format("关卡{0}", lv.ToString());
            midTargetLab.text = string.Format("目标:{0}", LevelDataMgr.GetInstance().GetLevelScore((int)lv));
            curLvScroll.size = 0;
            LeanTween.moveX(midLabs, 0, 1).setOnComplete(() => {
                LeanTween.alpha(midLabs, 0, 1).setOnComplete(() => {
                    midLabs.GetComponent<RectTransform>().anchoredPosition = new Vector2(1080, 0);
                    GameManager.GetInstance().CreateStarList();
                });
            });
        }
    }

    /// <summary>
    /// 点击暂停按钮
    /// </summary>
    private void OnClickPauseBtn()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// 设置气泡出现的cd
    /// </summary>
    private void SetBubble(object obj=null)
    {
        // Rebuilds the bubble countdowns from scratch; cancelling first stops a second
        // RefreshBubbleTime loop from starting.
        bubbleList.Clear();
        CancelInvoke("RefreshBubbleTime");
        int cnt=0;
        // Takes as many slots as there are bubbles left in config, at most bubbleArr.Length: with
        // 10 bubbles, 8 used and 3 slots, cnt is 2.
        if (gameData.config.bubbles.Count > gameData.data.cur_bubble_count+bubbleArr.Length)
        {
            cnt = bubbleArr.Length;
        }
        else
        {
            cnt = gameData.config.bubbles.Count - gameData.data.cur_bubble_count;
        }
        for (int i = 0; i < cnt; i++)
        {
            // If the configured bubbles are used up, no entry is created; a negative cnt skips the
            // loop entirely.
            if (gameData.data.cur_bubble_count >= gameData.config.bubbles.Count)
            {
                break;
            }
            //创建GameData.Bubble
            GameData.Bubble bubble = new GameData.Bubble();
            bubble.index = i;
            // Slot i waits the config delay of bubble number cur_bubble_count + i.
            bubble.downtime = gameData.config.bubbles[gameData.data.cur_bubble_count + i];
            bubbleList.Add(bubble);
        }
        InvokeRepeating("RefreshBubbleTime", 0, 1);
    }

    /// <summary>
    /// 刷新气泡的倒计时
    /// </summary>
    /// <param name="bubbleBtn"></param>
    public void SetBubbleTime(RandomRewardBtn bubbleBtn)
    {
        for (int i = 0; i < bubbleArr.Length; i++)
        {
            // For the clicked slot, if config still has enough bubbles, its countdown is reset
            // from config; otherwise its entry is removed so it never counts down again, and
            // GameManager hides the finger.
            if (bubbleBtn == bubbleArr[i])
            {
                //这个应该是判断这是否是本局游戏还有几个气泡的事
                if (gameData.config.bubbles.Count >= gameData.data.cur_bubble_count+ bubbleArr.Length)
                {
                    bubbleList.Find(b => b.index == i).downtime = gameData.config.bubbles[gameData.data.cur_bubble_count + 2];
                }
                else
                {
                    bubbleList.Remove(bubbleList.Find(b => b.index == i));
                    GameManager.GetInstance().FingerShowOrHide(false);
                }

            }
        }
    }



    /// <summary>
    /// 刷新气泡的倒计时
    /// </summary>
    private void RefreshBubbleTime()
    {
        //在这加了条件 只有当气泡还没全部出现的时候才刷新时间 不然时间一直减
        if (!IsAllShowBubble() && gameData.config.bubbles.Count >= gameData.data.cur_bubble_count)
        {
            // Counts down only while at least one slot is hidden; once every bubble shows, the
            // timers pause.
            for (int i = 0; i < bubbleList.Count; i++)
            {
                bubbleList[i].downtime--;
                // A slot is shown once its countdown reaches zero, but never in approve state.
                if (bubbleList[i].downtime <= 0 && !GameManager.GetInstance().isApprove)//关
                {
                    bubbleArr[bubbleList[i].index].gameObject.SetActive(true);//打开！
                }
            }
        }
    }

    /// <summary>
    /// 气泡扇动播放的动画
    /// </summary>
    private void BubblePlayAnimation()
    {
        LeanTween.delayedCall(2.5f, () =>
        {
            // Guards against an empty array, because Random.Range(0, 0) returns 0, which would
            // index past the end.
            if (bubbleArr.Length > 0)
            {
                // Random.Range with ints excludes the upper bound, so every slot can be picked.
                Constant.StartSwayAnimation(bubbleArr[UnityEngine.Random.Range(0, bubbleArr.Length)].gameObject);
            }
        }).setRepeat(-1);  
    }

    /// <summary>
    /// 获取现在最底下的气泡红包index
    /// </summary>
    /// <returns></returns>
    public int GetShowBubbleRedPacketIndex()
    {
        // Returns the lowest index of an active bubble, or bubbleArr.Length when none is active.
        int index = bubbleArr.Length;
        for (int i = 0; i < bubbleArr.Length; i++)
        {
            if (bubbleArr[i].gameObject.activeSelf)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    //当全部气泡红包都出来时候返回true
    private bool IsAllShowBubble()
    {
        // True only when every slot is active; an empty array counts as all shown.
        bool result = true;
        for (int i = 0; i < bubbleArr.Length; i++)
        {
            if (!bubbleArr[i].gameObject.activeSelf)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 点击在线奖励
    /// </summary>
    private void OnClickOnlineRewardBtn()
    {
        //判断是否超过在线奖励上限
        if (gameData.data.cur_online_count >= gameData.config.online_max_limit)
        {
            GameCtrl.GetInstance().OpenToastUI("在线奖励今日已领取完毕！");
            return;
        }
        // The pos field tags the rewarded video request; the reward is granted only in the success
        // callback.
        JSONObject param = new JSONObject();
        param.AddField("pos", "onlinereward");
        MySentManager.GetInstance().ADVideo(param, OnLineRewardVideoSuccess, () =>
        {
            Debug.Log("在线奖励广告播放未完成");
        });
    }

    private void OnLineRewardVideoSuccess(JSONObject json)
    {
        // The server response supplies the reward and fake_packet values shown in the receive UI.
        GameCtrl.GetInstance().OpenReceiveUI(json["reward"].ToString(), json["fake_packet"].ToString(), true, null, true);
        onLineRewardIntervalMask.gameObject.SetActive(true);
        // Starts the cooldown: the mask is shown, the timer is set to online_interval seconds, and
        // the daily count is saved locally under cur_online_count.
        onLineRewardIntervalTime = gameData.config.online_interval;
        InvokeRepeating("RefreshOnLineIntervalTime", 0, 1);
        gameData.data.cur_online_count++;
        SharedPreUtils.GetInstance().putInt("cur_online_count", gameData.data.cur_online_count);
    }
    
    private void RefreshOnLineIntervalTime()
    {
        // Decrements before drawing, so with a 60-second interval the first tick (zero delay)
        // already shows 59 and a 59/60 fill; the loop cancels itself at zero.
        onLineRewardIntervalTime--;
        onLineRewardIntervalMask.fillAmount = (float)onLineRewardIntervalTime / gameData.config.online_interval;
        onlineRewardIntervalText.text = Constant.FormatTime(onLineRewardIntervalTime);
        if (onLineRewardIntervalTime <= 0)
        {
            onLineRewardIntervalMask.gameObject.SetActive(false);
            CancelInvoke("RefreshOnLineIntervalTime");
        }
    }

    /// <summary>
    /// 加体力
    /// </summary>
    public void OnClickEnergyBtn() {
        GameCtrl.GetInstance().OpenPassUI(3);
    }

    /// <summary>
    /// 刷新当前体力相关的
    /// </summary>
    private void RefreshEnergy(object obj=null) {
        // Skips the label until config is loaded, then shows energy/limit, for example 3/5.
        if (GameManager.GetInstance().GetGameData() != null && GameManager.GetInstance().GetGameData().config != null)
        {
            energyText.text = string.Format("{0}/{1}", GameManager.GetInstance().energy, GameManager.GetInstance().GetGameData().config.energy_limit);
        }
        // Outside approve state, energy changes also refresh the withdraw tip.
        if (!GameManager.GetInstance().isApprove)
        {
            EventBus.GetInstance().Emit("--refresh-pass-cashout-tip--");
        }
    }

    private void IsHaveEnergy(int energy) {
        // Opens the energy pass UI only when energy is exactly zero.
        if (energy == 0)
        {
            GameCtrl.GetInstance().OpenPassUI(3);
        }
    }

    /// <summary>
    /// 减少时间
    /// </summary>
    private void TimeDown()
    {
        // Runs every second: time counts down to the next energy point, and request_interval
        // counts down to the next RequestBlackBox call, made every 30 seconds.
        time--;
        request_interval--;
        if (request_interval <= 0) {
            request_interval = 30;
            MySentManager.GetInstance().RequestBlackBox();
        }
        if (time <= 0)
        {
            // Every 300 seconds one energy point is added, capped at config.energy_limit, then
            // saved, broadcast and patched; the patch is sent even when energy was already at the
            // limit.
            GameManager.GetInstance().energy++;
            if (GameManager.GetInstance().energy > GameManager.GetInstance().GetGameData().config.energy_limit)
            {
                GameManager.GetInstance().energy = GameManager.GetInstance().GetGameData().config.energy_limit;
            }
            time = 300;
            SharedPreUtils.GetInstance().putInt("cur_energy", GameManager.GetInstance().energy);
            EventBus.GetInstance().Emit("--refresh-energy--");

            JSONObject data = new JSONObject();
            data.AddField("energy", GameManager.GetInstance().energy);
            RequestUtils.GamePatch("game/patchData", data, null,null);
        }

        timeText.text = Constant.ForMatTime(time);
        // The tap counter decays by one per second, shrinking the bar unless the player keeps
        // tapping.
        if (AccelerateManager.GetInstance().manual_add_energy_value > 0)
        {
            AccelerateManager.GetInstance().manual_add_energy_value--;
            receiveScroll.size = (float)AccelerateManager.GetInstance().manual_add_energy_value / (float)GameManager.GetInstance().GetGameData().config.egg_energy_click_times;

        }
        // On a new day, when cur_player_info is stored as anything other than 0, this reports
        // user/open and, on success, saves today's date under last_login_time in yyyy:MM:dd form.
        if (!Constant.IsSameDay() && SharedPreUtils.GetInstance().getstring("cur_player_info") != "0")
        {
            RequestUtils.UserOpen("user/open", (JSONObject res) =>{
                Debug.Log("上报成功");
                SharedPreUtils.GetInstance().putstring("last_login_time", System.DateTime.Now.ToString("yyyy:MM:dd"));
            }, (int code, string err) => {
                Debug.Log("上报失败" + code);
            });
        }
    }
}
