/*
 * Drives the game's features in a running engine scene: each test loads the scene (most also log
 * in), clicks controls by path through Scene.Run, advances time with Scene.Wait, and then checks
 * which panels are active, the shown texts, GameData fields and log lines. The helpers read the
 * current toast, a Text component by path, the gold shown in the receive popup, and how many log
 * lines contain a substring. The tests share singletons such as GameManager, GameCtrl and
 * EventBus. A value a test writes into GameData stays in effect for that test's later clicks. The
 * "Engine" collection keeps xUnit from running these tests in parallel with the other classes in
 * that collection.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Screens, rewards and panels of a logged-in player.
[Collection("Engine")]
public class FeatureTests
{
    static GameData Data => GameManager.GetInstance().GetGameData();
    static GameCtrl Ctrl => GameCtrl.GetInstance();
    static string Toast => Ctrl.canvas.GetComponentInChildren<ToastUI>().textContent.text;
    static string Text(string path) => Scene.Get<Text>(path).text;
    /// <summary>
    /// Counts every log line containing part, enumerating under a lock on Scene.Log; tests take a
    /// count before and after a step to learn how many new matching lines that step produced.
    /// </summary>
    static int Count(string part) { lock (Scene.Log) return Scene.Log.Count(l => l.Contains(part)); }
    /// <summary>
    /// Drops the first two characters of the popup's gold text before parsing, so that text must be
    /// a two-character prefix followed by an integer.
    /// </summary>
    static int PopupGold => int.Parse(Text("Canvas/ReceiveCompleteUI/goldBullionText").Substring(2));
    /// <summary>
    /// Waits 1.1 s before clicking the popup's sure button and 1.5 s after it; callers check
    /// rewards right after Sure, so the trailing wait comes before those checks.
    /// </summary>
    static void Sure() { Scene.Wait(1.1f); Scene.Run("click Canvas/ReceiveCompleteUI/sureBtn"); Scene.Wait(1.5f); }

    [Fact]
    public void FeatureAgreementAndPrivacyOpenFromLoginWithGameName()
    {
        Scene.Load();
        // Loads without logging in and waits 5.5 s before the loading screen's buttons are
        // clicked.
        Scene.Wait(5.5f);
        // Each tuple names a loading-screen button, the panel it opens and the text that panel's
        // infoText must start with.
        foreach (var (btn, panel, head) in new[] { ("userAgreementBtn", "UserAgreementUI", "《小樱爱消除》用户协议"), ("privacyPolicyBtn", "PrivacyPolicyUI", "《小樱爱消除》隐私政策") })
        {
            Scene.Run("click Canvas/WXLoadingUI/" + btn);
            Assert.True(Scene.Find("Canvas/" + panel).activeSelf);
            string text = Text("Canvas/" + panel + "/infoText");
            Assert.StartsWith(head, text);
            // The {gamename} placeholder must have been replaced in the shown text.
            Assert.DoesNotContain("{gamename}", text);
            Scene.Run("click Canvas/" + panel + "/closeBtns");
            Assert.False(Scene.Find("Canvas/" + panel).activeSelf);
        }
        // Closing both panels leaves the loading screen active underneath.
        Assert.True(Scene.Find("Canvas/WXLoadingUI").activeSelf);
    }

    [Fact]
    public void FeatureWheelSpinTurnsToRewardSlotAndOpensPopup()
    {
        Scene.LoadAndLogin();
        Scene.Run("click Canvas/MainUI/turntableBtn");
        Assert.True(Ctrl.luckyTurntableUI.activeSelf);
        // The remaining-spins text reads 20 right after login and 19 after one spin.
        Assert.Equal("20", Text("Canvas/TurntableUI/surplusCountText"));
        Scene.Run("click Canvas/TurntableUI/startTurnBackBtn");
        // After 2 s the wheel video has been logged but the popup is still hidden; it appears
        // within the next 4 s, once the spin ends.
        Scene.Wait(2);
        Assert.True(Scene.Logged("\"pos_type\":\"wheel\""));
        Assert.False(Ctrl.receiveCompleteUI.activeSelf);
        Scene.Wait(4);
        Assert.True(Ctrl.receiveCompleteUI.activeSelf);
        // slot is the first wheel_term whose [downValue, upValue] range contains the popup gold;
        // -1 would mean no range matched, which InRange rejects.
        int slot = Data.wheel_term.FindIndex(t => PopupGold >= t.downValue && PopupGold <= t.upValue);
        Assert.InRange(slot, 0, 5);
        float z = Scene.Find("Canvas/TurntableUI/turntableitem").transform.localEulerAngles.z;
        // The angle is brought into [0, 360) and must equal 60° per slot to one decimal place; for
        // example z = -120 gives (-120 % 360 + 360) % 360 = 240, which matches slot 4.
        Assert.Equal(60 * slot, (z % 360 + 360) % 360, 1);
        Assert.Equal("19", Text("Canvas/TurntableUI/surplusCountText"));
        // With the count forced up to the limit, the next click only raises the used-up toast.
        Data.data.cur_wheel_count = Data.config.wheel_limit;
        Scene.Run("click Canvas/TurntableUI/startTurnBackBtn");
        Assert.Equal("转盘次数已用完！！！", Toast);
    }

    [Fact]
    public void FeatureOnlineRewardVideoPopupCooldownAndDailyLimit()
    {
        Scene.LoadAndLogin();
        Scene.Run("click Canvas/MainUI/onlineRewardBtn");
        Scene.Wait(2);
        Assert.True(Scene.Logged("\"pos_type\":\"onlinereward\""));
        Assert.True(Ctrl.receiveCompleteUI.activeSelf);
        var mask = Scene.Get<Image>("Canvas/MainUI/onLineRewardIntervalMask");
        Assert.True(mask.gameObject.activeSelf);
        // The countdown text is split on ':' into minutes and seconds; for example "04:58" gives
        // 4·60 + 58 = 298.
        var left = Text("Canvas/MainUI/onlineRewardIntervalText").Split(':').Select(int.Parse).ToArray();
        int seconds = left[0] * 60 + left[1], interval = Data.config.online_interval;
        // About 2 s have passed since the claim, so the countdown reads between 1 and 3 s below
        // the full interval.
        Assert.InRange(seconds, interval - 3, interval - 1);
        // The mask's fill is the remaining share of the interval; with 298 of 300 s left it is
        // 0.993.
        Assert.Equal((float)seconds / interval, mask.fillAmount, 3);
        // The mask must still be shown 1.5 s before the countdown ends and be gone 0.5 s after it
        // ends.
        Scene.Wait(seconds - 1.5f);
        Assert.True(mask.gameObject.activeSelf);
        Scene.Wait(2);
        Assert.False(mask.gameObject.activeSelf);
        Assert.Equal(1, Data.data.cur_online_count);
        Data.data.cur_online_count = Data.config.online_max_limit;
        Scene.Run("click Canvas/MainUI/onlineRewardBtn");
        Assert.Equal("在线奖励今日已领取完毕！", Toast);
        // Only the first click posted ad/reward; the click made at the daily limit posted nothing.
        Assert.Equal(1, Count("PostRequest, url: ad/reward"));
    }

    [Fact]
    public void FeatureBubbleShowsClaimedHidesRestartsAndOpensWindfall()
    {
        Scene.LoadAndLogin();
        var bubble = Scene.Find("Canvas/MainUI/bubbleParent/bubbleArr0");
        var bubbles = Data.config.bubbles;
        // bubbles holds the delays in seconds; bubble 0 is hidden 5 s before bubbles[0] and shown
        // once that delay has passed, while bubble 1 stays hidden.
        Scene.Wait(bubbles[0] - 5);
        Assert.False(bubble.activeSelf);
        Scene.Wait(5);
        Assert.True(bubble.activeSelf);
        Assert.False(Scene.Find("Canvas/MainUI/bubbleParent/bubbleArr1").activeSelf);
        Scene.Run("click Canvas/MainUI/bubbleParent/bubbleArr0/randomRewardBtn");
        Assert.True(Ctrl.redPacketUI.activeSelf);
        Scene.Wait(0.7f);
        Scene.Run("click Canvas/RedPacketUI/getBtn");
        Scene.Wait(2);
        Assert.True(Scene.Logged("\"pos_type\":\"bubble\""));
        // The bubble stays visible while the receive popup is open and disappears only after Sure.
        Assert.True(bubble.activeSelf);
        Sure();
        Assert.Equal(1, Data.data.cur_bubble_count);
        Assert.False(bubble.activeSelf);
        Assert.True(Ctrl.windFallUI.activeSelf);
        // Counting from Sure, the bubble is still hidden after bubbles[1] s and shown again after
        // bubbles[3] + 1 s.
        Scene.Wait(bubbles[1]);
        Assert.False(bubble.activeSelf);
        Scene.Wait(bubbles[3] - bubbles[1] + 1);
        Assert.True(bubble.activeSelf);
    }

    // A second reset starts the countdowns over; the last two bubbles each show and are taken in their own place
    [Fact]
    public void FeatureBubbleResetAndLastBubbles()
    {
        Scene.LoadAndLogin();
        var bubbles = Data.config.bubbles;
        GameObject Bubble(int i) => Scene.Find("Canvas/MainUI/bubbleParent/bubbleArr" + i);
        // Take claims bubble i through the red packet and the receive popup, then hides the
        // windfall panel that each claim opens.
        void Take(int i) { Scene.Run("click Canvas/MainUI/bubbleParent/bubbleArr" + i + "/randomRewardBtn"); Scene.Wait(0.7f); Scene.Run("click Canvas/RedPacketUI/getBtn"); Scene.Wait(2); Sure(); Ctrl.windFallUI.SetActive(false); }
        // Leaves two bubbles unclaimed; after the reset event the next bubble appears after
        // bubbles[^2] s. For example, with four delays the count becomes 2, and the bubble is
        // hidden at bubbles[^2] - 3 s and shown at bubbles[^2] + 1 s.
        Data.data.cur_bubble_count = bubbles.Count - 2;
        EventBus.GetInstance().Emit("--reset-redpacket-time--");
        Scene.Wait(bubbles[^2] - 3);
        Assert.False(Bubble(0).activeSelf);
        Scene.Wait(4);
        Assert.True(Bubble(0).activeSelf);
        Take(0);
        // The last bubble shows in slot 1, not slot 0, bubbles[^1] - bubbles[^2] s later.
        Scene.Wait(bubbles[^1] - bubbles[^2]);
        Assert.False(Bubble(0).activeSelf);
        Assert.True(Bubble(1).activeSelf);
        Take(1);
        Assert.Equal(bubbles.Count, Data.data.cur_bubble_count);
        Assert.False(Bubble(1).activeSelf);
    }

    [Fact]
    public void FeatureWindfallGoldWithoutVideoAndTimedRedPacket()
    {
        Scene.LoadAndLogin();
        Ctrl.OpenWindFullUI();
        Scene.Wait(0.1f);
        int gold = int.Parse(Text("Canvas/WindFallUI/goldText"));
        // The windfall gold lies between 5 and 9, and the get button turns interactable only after
        // a delay.
        Assert.InRange(gold, 5, 9);
        Assert.False(Scene.Get<Button>("Canvas/WindFallUI/getBtn").interactable);
        Scene.Wait(1);
        Scene.Run("click Canvas/WindFallUI/getBtn");
        Assert.False(Ctrl.windFallUI.activeSelf);
        Assert.Equal(gold, PopupGold);
        Sure();
        Assert.Equal(gold, Data.data.total_packet);
        // No pos_type line was logged, so the windfall gold was paid without a video.
        Assert.False(Scene.Logged("\"pos_type\""));
        int interval = Data.config.windfall_interval;
        // The windfall timer is armed while the turntable is open; the red packet has not appeared
        // after interval + 1 s.
        Ctrl.OpenLuckyTurntableUI();
        GameManager.GetInstance().SetWindFallTimeInterval();
        Scene.Wait(interval + 1);
        Assert.False(Ctrl.redPacketUI.activeSelf);
        Ctrl.CloseLuckyTurntableUI();
        // After the turntable closes, the red packet appears between interval - 2 and interval s
        // later.
        Scene.Wait(interval - 2);
        Assert.False(Ctrl.redPacketUI.activeSelf);
        Scene.Wait(2);
        Assert.True(Ctrl.redPacketUI.activeSelf);
        var packet = Ctrl.redPacketUI.GetComponent<RedPacketUI>();
        Assert.Same(packet.titleSpriteArr[1], packet.titleImg.sprite);
    }

    [Fact]
    public void FeatureSpeedUpTapsActByFingerTapState()
    {
        Scene.LoadAndLogin();
        var acc = AccelerateManager.GetInstance();
        // The accelerate manager starts on the first finger_tap entry.
        Assert.Same(Data.finger_tap[0], acc.CurReceoveRewards);
        var tips = Ctrl.accelerateTipsUI.GetComponent<AccelerateTipsUI>();
        int entry = 0;
        void Tap() => Scene.Run("click Canvas/MainUI/clickToReceiveBtn");
        // TapTo taps until manual_add_energy_value reaches n and fails after 20 taps.
        void TapTo(int n) { for (int i = 0; acc.manual_add_energy_value < n; i++) { Assert.True(i < 20); Tap(); } }
        // Fill taps until cur_receive_count moves past entry, then advances entry and waits 1.5 s
        // before the next check.
        void Fill() { for (int i = 0; Data.data.cur_receive_count == entry; i++) { Assert.True(i < 20); Tap(); } entry++; Scene.Wait(1.5f); }
        // the entries after the login's first one (the server's "30-50,1-100": state 1)
        Data.finger_tap.RemoveRange(1, Data.finger_tap.Count - 1);
        // The appended rewards are 50, 30 and 20, so the later fills bring total_packet to first +
        // 50, first + 80 and first + 100.
        foreach (var (state, rewards) in new[] { (2, 50), (3, 30), (0, 20) })
            Data.finger_tap.Add(new ReceiveRewards { acc_tips_state = state, rewards = rewards });
        int first = acc.CurReceoveRewards.rewards;
        // 1: at the drawn tap the tips popup with the red packet, taken through ad/packet; the full bar adds nothing
        Assert.InRange(acc.manual_random_value, 2, Data.config.egg_energy_click_times - 1);
        TapTo(acc.manual_random_value);
        Assert.True(Ctrl.accelerateTipsUI.activeSelf);
        Assert.True(tips.redOrProObj.activeSelf);
        Assert.Equal(first.ToString(), tips.tipsTypeValueText.text);
        Scene.Run("click Canvas/AccelerateTipsUI/sureGetBtn");
        Assert.False(Ctrl.accelerateTipsUI.activeSelf);
        Fill();
        // total_packet equals first, paid through the tips popup, so the full bar in state 1 added
        // nothing.
        Assert.Equal(first, Data.data.total_packet);
        // 2: progress, paid once when the bar is full
        Assert.Equal(Data.config.egg_energy_click_times, acc.manual_random_value);
        Fill();
        Assert.Equal(first + 50, Data.data.total_packet);
        // 3: an interstitial at the drawn tap, the full bar pays
        int shows = Count("ShowInsterAd--pos");
        TapTo(acc.manual_random_value);
        Assert.Equal(shows + 1, Count("ShowInsterAd--pos"));
        Assert.False(Ctrl.accelerateTipsUI.activeSelf);
        Fill();
        Assert.Equal(first + 80, Data.data.total_packet);
        // 0: nothing at the drawn tap, the full bar pays; then the list is used up: the plain tips popup
        TapTo(acc.manual_random_value);
        Assert.False(Ctrl.accelerateTipsUI.activeSelf);
        Fill();
        Assert.Equal(first + 100, Data.data.total_packet);
        // With all four entries used, the current entry is null, and the drawn tap opens only the
        // plain tips popup.
        Assert.Null(acc.CurReceoveRewards);
        TapTo(acc.manual_random_value);
        Assert.True(Ctrl.accelerateTipsUI.activeSelf);
        Assert.True(tips.tipObj.activeSelf);
        Assert.False(tips.redOrProObj.activeSelf);
        // the finger hint comes back 60 s after the last tap
        var hand = Scene.Find("Canvas/MainUI/hand");
        // The hand is hidden right after the taps and shows again after 61 s without a tap.
        Assert.False(hand.activeSelf);
        Scene.Wait(61);
        Assert.True(hand.activeSelf);
    }

    [Fact]
    public void FeatureSuperRedPacketProgressToastsAndVideo()
    {
        Scene.LoadAndLogin();
        Scene.Run("click Canvas/MainUI/onlineRewardBtn");
        Scene.Wait(2);
        // The online-reward video counts as 1 of 5, giving a fill of 1/5 = 0.2.
        Assert.Equal("1/5", Text("Canvas/MainUI/progressText"));
        Assert.Equal(0.2f, Scene.Get<Image>("Canvas/MainUI/progressImg").fillAmount, 3);
        Scene.Run("click Canvas/MainUI/superHBBtn");
        Assert.True(Ctrl.superHBUI.activeSelf);
        Assert.Equal("观看视频  1/5", Text("Canvas/SuperHBUI/superProgressText"));
        Scene.Wait(0.7f);
        Scene.Run("click Canvas/SuperHBUI/getawardButton");
        // Claiming before five videos only raises a toast.
        Assert.Equal("观看激励视频次数不够,请完成激励视频的观看!", Toast);
        Scene.Run("click Canvas/SuperHBUI/closeButton");
        // Four more ADVideo calls with pos "tip", 2 s apart, bring the progress to 5/5.
        for (int i = 0; i < 4; i++)
        {
            var pos = new JSONObject();
            pos.AddField("pos", "tip");
            MySentManager.GetInstance().ADVideo(pos);
            Scene.Wait(2);
        }
        Assert.Equal("5/5", Text("Canvas/MainUI/progressText"));
        Scene.Run("click Canvas/MainUI/superHBBtn");
        Assert.Equal("超级红包已经激活,快去领取吧!", Text("Canvas/SuperHBUI/progress_Text"));
        Scene.Wait(0.7f);
        Scene.Run("click Canvas/SuperHBUI/getawardButton");
        Scene.Wait(2);
        Assert.True(Scene.Logged("ad/rewardSuper"));
        Assert.True(Ctrl.receiveCompleteUI.activeSelf);
        Assert.False(Ctrl.superHBUI.activeSelf);
        // After the claim the panel closes, the day's flag is 1, and a later tap only raises a
        // toast.
        Assert.Equal(1, SuperHBManager.GetInstance().TodayIsGetSuperHB);
        Assert.True(Scene.Find("Canvas/MainUI/getText").activeSelf);
        Scene.Wait(2);
        Scene.Run("click Canvas/MainUI/superHBBtn");
        Assert.Equal("超级红包已领取，请明日再来！", Toast);
        Assert.False(Ctrl.superHBUI.activeSelf);
    }

    [Fact]
    public void FeatureMoneyCountersCashScreenAndTargetLevels()
    {
        Scene.LoadAndLogin();
        Assert.Equal("0.00元", Text("Canvas/MainUI/redMoneyText"));
        // Gold "120" and the value "3456" are paid through the popup, then the main screen shows
        // the counters listed below.
        Ctrl.OpenReceiveUI("120", "3456");
        Sure();
        Scene.Wait(2);
        Assert.Equal("0.35元", Text("Canvas/MainUI/redMoneyText"));
        Assert.Equal("120", Text("Canvas/MainUI/goldMoneyText"));
        foreach (var btn in new[] { "redCashOutBtn", "goldCashOutBtn" })
        {
            Scene.Run("click Canvas/MainUI/" + btn);
            Assert.True(Ctrl.withdrawUI.activeSelf);
            Scene.Run("click Canvas/WithdrawUI/backBtn");
            Assert.False(Ctrl.withdrawUI.activeSelf);
            Scene.Wait(2);
        }
        var cash = CashDataManager.GetInstance();
        Assert.Equal(3, cash.GetPassLVByCashId(1));
        // Cash id 1 needs 3 levels and cash id 2 needs 5 + 3000; the target is 3 levels for 0.3,
        // matching the tips text.
        Assert.Equal(5 + 3000, cash.GetPassLVByCashId(2));
        Assert.Equal(3, cash.GetTargetLv());
        Assert.Equal(0.3f, cash.GetMoneyAmount(), 3);
        Assert.Equal("再过<color=#ffdd00>3关</color>即可提现<color=#ffdd00>0.3元</color>", Text("Canvas/MainUI/currentSelectTips"));
    }

    [Fact]
    public void FeatureTipButtonsByCodeAndWatchVideo()
    {
        Scene.LoadAndLogin();
        var tip = Ctrl.tipUI.GetComponent<TipUI>();
        // Codes 200006 and 200007 show the know button, while 200018 shows the watch button and
        // hides the know button.
        Ctrl.OpenTipUI(200006, "a");
        Assert.True(tip.knowBtn.gameObject.activeSelf);
        Assert.False(tip.watchBtn.gameObject.activeSelf);
        Ctrl.OpenTipUI(200007, "b");
        Assert.True(tip.knowBtn.gameObject.activeSelf);
        // Opening the tip again replaces its text.
        Assert.Equal("b", tip.tipText.text);
        Scene.Wait(0.1f);
        Scene.Run("click Canvas/TipUI/knowBtn");
        Assert.False(Ctrl.tipUI.activeSelf);
        Ctrl.OpenTipUI(200018, "c");
        Assert.False(tip.knowBtn.gameObject.activeSelf);
        Assert.True(tip.watchBtn.gameObject.activeSelf);
        Scene.Run("click Canvas/TipUI/watchBtn");
        Scene.Wait(2);
        Assert.True(Scene.Logged("\"pos_type\":\"tip\""));
        Assert.True(Ctrl.receiveCompleteUI.activeSelf);
        Assert.False(Ctrl.tipUI.activeSelf);
    }

    [Fact]
    public void FeatureToastTitleAndOneAtATime()
    {
        Scene.LoadAndLogin();
        Ctrl.OpenToastUI("first", "title");
        var toast = Ctrl.canvas.GetComponentInChildren<ToastUI>();
        Assert.True(toast.textTitle.gameObject.activeSelf);
        Assert.Equal("title", toast.textTitle.text);
        Scene.Wait(1);
        // Opening a second toast destroys the first, so only one remains; Unity's == null is true
        // for the destroyed component.
        Ctrl.OpenToastUI("second");
        Assert.Single(Ctrl.canvas.GetComponentsInChildren<ToastUI>());
        Assert.True(toast == null);
        Assert.Equal("second", Toast);
        toast = Ctrl.canvas.GetComponentInChildren<ToastUI>();
        Assert.False(toast.textTitle.gameObject.activeSelf);
        // After 4 s the second toast has been destroyed as well.
        Scene.Wait(4);
        Assert.True(toast.textContent == null);
    }

    [Fact]
    public void FeaturePanelsOpenAndCloseWithHasOpenSomeUI()
    {
        Scene.LoadAndLogin();
        var c = Ctrl;
        Assert.False(c.HasOpenSomeUI());
        // Each row holds a panel with its open and close actions; HasOpenSomeUI must be true while
        // any of these panels is open and false after it closes.
        var panels = new (GameObject go, Action open, Action close)[]
        {
            (c.withdrawUI, c.OpenWithdrawUI, c.CloseWithdrawUI), (c.luckyTurntableUI, c.OpenLuckyTurntableUI, c.CloseLuckyTurntableUI),
            (c.certificationUI, c.OpenCerificationUI, c.CloseCerificationUI), (c.wXLoadingUI, c.OpenWXLoadingUI, c.CloseWXLoadingUI),
            (c.redPacketUI, () => c.OpenRedPacketUI(2), c.CloseRedPacketUI), (c.versionUpdateUI, c.OpenVersionUpdateUI, c.CloseVersionUpdateUI),
            (c.receiveCompleteUI, () => c.OpenReceiveUI("5", "0"), c.CloseReceiveUI), (c.passUI, () => c.OpenPassUI(1), c.ClosePassUI),
            (c.accelerateTipsUI, () => c.OpenAccelerateTipsUI(null), c.CloseAccelerateTipsUI), (c.privacyPolicyUI, c.OpenPrivacyPolicyUI, c.ClosePrivacyPolicyUI),
            (c.userAgreementUI, c.OpenUserAgreementUI, c.CloseUserAgreementUI), (c.withdrawalsRecordUI, c.OpenWithdrawalsRecordUI, c.CloseWithdrawalsRecordUI),
            (c.windFallUI, c.OpenWindFullUI, c.CloseWindFullUI), (c.tipUI, () => c.OpenTipUI(200006, "t"), c.CloseTipUI),
            (c.heavenWInYBUI, () => c.OpenHeavenWinYBUI("m"), c.CloseHeavenWinYBUI), (c.newsGuideUI, c.OpenNewsGuideUI, c.CloseNewsGuideUI),
            (c.superHBUI, c.OpenSuperHBUI, c.CloseSuperHBUI), (c.loadingUI, c.OpenLoadingUI, c.CloseLoadingUI),
        };
        foreach (var (go, open, close) in panels)
        {
            open();
            Scene.Wait(0.1f);
            Assert.True(go.activeSelf, go.name);
            Assert.True(c.HasOpenSomeUI(), go.name);
            close();
            Scene.Wait(0.1f);
            Assert.False(go.activeSelf, go.name);
            Assert.False(c.HasOpenSomeUI(), go.name);
        }
        c.CloseMainUI();
        Assert.False(c.mainUI.activeSelf);
        c.OpenMainUI();
        Assert.True(c.mainUI.activeSelf);
        // No errors may be logged while all panels are opened and closed.
        Assert.Empty(Scene.Errors);
    }

    // The Handlers registry and CheckAddListenerInsterAD
    [Fact]
    public void FeatureHandlersRegistryAndInterstitialListener()
    {
        Scene.LoadAndLogin();
        string got = null;
        var data = new JSONObject();
        data.AddField("type", "share");
        // The first listener registered under "k" carries data whose type is "share"; the second
        // add under the same key does not replace it, so invoking runs "first".
        GameCtrl.Handlers.AddStaticListener("k", s => got = "first " + s, null, data);
        GameCtrl.Handlers.AddStaticListener("k", s => got = "second " + s);
        Assert.Equal("share", Ctrl.eventDictionary["k"].type);
        GameCtrl.Handlers.InvokeKey("k", "x");
        Assert.Equal("first x", got);
        // InvokeKeyAndRemove returns true and removes the key on the first call, then returns
        // false; a later InvokeKey finds nothing to call.
        Assert.True(GameCtrl.Handlers.InvokeKeyAndRemove("k", "y"));
        Assert.Equal("first y", got);
        Assert.False(GameCtrl.Handlers.InvokeKeyAndRemove("k"));
        GameCtrl.Handlers.InvokeKey("k", "z");
        Assert.Equal("first y", got);

        // Missing or false show_instl registers nothing. Each true case adds a listener, and the
        // listener from the third case is still registered in the fourth, so one emit there shows
        // two interstitials.
        foreach (var (json, shows) in new[] { ("{}", 0), ("{\"show_instl\":false}", 0), ("{\"show_instl\":true}", 1), ("{\"show_instl\":true}", 2) })
        {
            int before = Count("ShowInsterAd--pos");
            GameCtrl.CheckAddListenerInsterAD(new JSONObject(json), "wheel");
            EventBus.GetInstance().Emit(EventDef.PLAY_INSTER_AD);
            Assert.Equal(before + shows, Count("ShowInsterAd--pos"));
        }
        // The "{}" case logs that show_instl is absent.
        Assert.True(Scene.Logged("CheckAddListenerInsterAD---no show_instl"));
    }
}
