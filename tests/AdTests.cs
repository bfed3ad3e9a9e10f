using System.Linq;
using AnyThinkAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Ads through the scripts and the AnyThink stand-in.
[Collection("Engine")]
public class AdTests
{
    /// <summary>
    /// The count is of lines that contain the text anywhere, so a short part such as "load
    /// fullvideo_placement" counts loads of that placement whatever ad type logs them. The lock
    /// matters because the log is shared and may be written while it is read.
    /// </summary>
    static int Count(string part) { lock (Scene.Log) return Scene.Log.Count(l => l.Contains(part)); }
    static JSONObject Json(string key, string value) { var j = new JSONObject(); j.AddField(key, value); return j; }
    /// <summary>
    /// Reads the text of the first ToastUI under the game canvas, so it only sees the latest toast
    /// if one ToastUI is used.
    /// </summary>
    static string Toast() => GameCtrl.GetInstance().canvas.GetComponentInChildren<ToastUI>().textContent.text;

    /// <summary>
    /// Three cases in order. A completed video pays out and bumps both counters, an incomplete one
    /// runs only the failure callback, and at the daily limit no show happens.
    /// </summary>
    [Fact]
    public void RewardedVideoPaysOnlyWhenCompleteAndReloads()
    {
        Scene.LoadAndLogin();
        var gm = GameManager.GetInstance(); var d = gm.GetGameData().data;
        int ads = d.ad_count, today = d.cur_ad_count, fails = 0;
        JSONObject paid = null;
        MySentManager.GetInstance().ADVideo(Json("pos", "windfall"), r => paid = r, () => fails++);
        Scene.Wait(1);
        Assert.True(paid.HasField("reward"));
        Assert.Equal((ads + 1, today + 1), (d.ad_count, d.cur_ad_count));
        Assert.Equal(1, Count("/ad/reward, response"));
        Assert.True(AdController.GetInstance().rewardAd.AdvPlaIsRead());

        ATStandIn.RewardComplete = false;
        MySentManager.GetInstance().ADVideo(Json("pos", "windfall"), r => paid = null, () => fails++);
        Scene.Wait(1);
        Assert.Equal(1, fails);
        Assert.NotNull(paid);
        Assert.Equal(ads + 1, d.ad_count);
        Assert.Equal(1, Count("/ad/reward, response"));
        Assert.True(AdController.GetInstance().rewardAd.AdvPlaIsRead());

        // With the limit flag set, the show count stays at 2 from the two earlier videos and only
        // the limit toast appears.
        gm.is_pass_video_limit = true;
        MySentManager.GetInstance().ADVideo(Json("pos", "windfall"));
        Scene.Wait(1);
        Assert.Equal("视频观看已达上限，请明天再播！", Toast());
        Assert.Equal(2, Count("AnyThink rewarded video show"));
    }

    // The route by position
    [Theory]
    [InlineData("addenergy", "ad/rewardItem")]
    [InlineData("superhb", "ad/rewardSuper")]
    public void RewardedVideoRouteByPosition(string pos, string route)
    {
        Scene.LoadAndLogin();
        MySentManager.GetInstance().ADVideo(Json("pos", pos));
        Scene.Wait(1);
        Assert.Equal(1, Count("/" + route + ", response"));
        Assert.Equal(0, Count("/ad/reward, response"));
        // The counter is expected to reach 1, so logging in leaves cur_ad_count at 0.
        // Non-"windfall" positions still count as watched.
        Assert.Equal(1, GameManager.GetInstance().GetGameData().data.cur_ad_count);
    }

    [Fact]
    public void InterstitialEverySecondRequestCancellableFlowReturnsOnPanel()
    {
        Scene.LoadAndLogin();
        var ctrl = GameCtrl.GetInstance();
        // Two requests give one show, so requests alternate: skip, then show.
        for (int i = 0; i < 2; i++) { ctrl.CheckShowInsterAD(); Scene.Wait(1); }
        Assert.Equal(1, Count("AnyThink interstitial show"));
        // The third request is hidden before the wait, and the unchanged count shows HideInsterAd
        // cancels a show that is still pending.
        ctrl.CheckShowInsterAD();
        ctrl.HideInsterAd();
        Scene.Wait(1);
        Assert.Equal(1, Count("AnyThink interstitial show"));

        // The wait of 1.5 s lets the pass panel show its flow ad first. The interstitial requested
        // next must run the callback, and afterward the flow ad must be shown once more.
        ctrl.OpenPassUI(1);
        Scene.Wait(1.5f);
        int flows = Count("AnyThink native show");
        bool acted = false;
        ctrl.CheckShowInsterAD("pass", () => acted = true);
        Scene.Wait(1);
        Assert.Equal(2, Count("AnyThink interstitial show"));
        Assert.True(acted);
        Assert.Equal(flows + 1, Count("AnyThink native show"));
    }

    // An interval of 0 shows on every request
    [Fact]
    public void InterAdIntervalZeroShowsEveryRequest()
    {
        Scene.LoadAndLogin();
        // With the interval at 0, every ShowInterAd shows, and each close runs its callback once.
        GameManager.GetInstance().GetGameData().config.interInterval = 0;
        int closed = 0;
        for (int i = 0; i < 3; i++) { AdController.GetInstance().ShowInterAd(() => closed++); Scene.Wait(0.5f); }
        Assert.Equal(3, Count("AnyThink interstitial show"));
        Assert.Equal(3, closed);
    }

    // CloseAd's routing for closes the stand-in never reports, and a native close while one is ready
    [Fact]
    public void CloseAdRoutesByTypeAndCompletion()
    {
        Scene.LoadAndLogin();
        var ads = AdController.GetInstance();
        GameManager.GetInstance().GetGameData().config.interInterval = 0;
        int inter = 0, ok = 0, fail = 0, loads = Count("AnyThink interstitial load inter_placement");
        ads.ShowInterAd(() => inter++);
        var close = Json("adType", "INTERSTITIAL"); close.AddField("is_complete", false);
        EventBus.GetInstance().Emit("--ad-close--", close);
        Assert.Equal(0, inter);
        Assert.Equal(loads + 1, Count("AnyThink interstitial load inter_placement"));
        Scene.Wait(0.5f);
        Assert.Equal(1, inter);

        ads.ShowRewardAd(r => ok++, () => fail++);
        EventBus.GetInstance().Emit("--ad-close--", Json("adType", "REWARD_VIDEO"));
        Assert.Equal((0, 1), (ok, fail));
        Scene.Wait(0.5f);
        Assert.Equal((1, 1), (ok, fail));

        // Closes of NATIVE and FULL_SCREEN_VIDEO with the flow ad ready must start no new load of
        // either placement.
        Assert.True(ads.flowAd.AdvPlaIsRead());
        int native = Count("AnyThink native load flow_placement"), full = Count("load fullvideo_placement");
        EventBus.GetInstance().Emit("--ad-close--", Json("adType", "NATIVE"));
        EventBus.GetInstance().Emit("--ad-close--", Json("adType", "FULL_SCREEN_VIDEO"));
        Assert.Equal((native, full), (Count("AnyThink native load flow_placement"), Count("load fullvideo_placement")));
    }

    [Fact]
    public void FlowAdCloseButtonAndKwadImpressionLocksPassButtons()
    {
        Scene.LoadAndLogin();
        // Sets the firm id for flow_placement to the value this test needs, then checks the close
        // button is hidden and later restored.
        ATStandIn.Firms["flow_placement"] = 28;
        MySentManager.GetInstance().ShowFlowAd(0);
        Scene.Wait(0.2f);
        var close = Scene.Find("GameManager/flowCloseBtn");
        Assert.True(close.activeSelf);
        Scene.Run("click GameManager/flowCloseBtn");
        Assert.False(close.activeSelf);
        Assert.True(Scene.Logged("AnyThink native cleanAdView flow_placement"));

        // Opening the pass panel shows the flow ad again, for the second native show. For the
        // first 1.5 s after that, the next-level button is locked and the close button hidden, and
        // both come back within the following 2 s.
        var pass = GameCtrl.GetInstance().passUI.GetComponent<PassUI>();
        GameCtrl.GetInstance().OpenPassUI(1);
        Scene.Wait(1.5f);
        Assert.Equal(2, Count("AnyThink native show"));
        Assert.False(pass.nextLvBtn.interactable);
        Assert.False(close.activeSelf);
        Scene.Wait(2);
        Assert.True(pass.nextLvBtn.interactable);
        Assert.True(close.activeSelf);
    }

    // ShowFlowAd's three cases
    [Fact]
    public void ShowFlowAdNativeElseBannerMidScreenElseLoadsBoth()
    {
        Scene.LoadAndLogin();
        var ads = AdController.GetInstance();
        ads.ShowFlowAd(100);
        // FailLoads is set after the call but before the wait. The first show uses ads already
        // loaded, and later loads fail, so nothing is ready for the next ShowFlowAd.
        ATStandIn.FailLoads = true;
        Scene.Wait(0.2f);
        Assert.Equal((1, 1), (Count("AnyThink native show"), Count("AnyThink banner at top")));
        // With a native ad shown and the banner pinned at the top, the close button sits at a
        // local y of -135.
        Assert.Equal(-135f, Scene.Find("GameManager/flowCloseBtn").transform.localPosition.y);

        int native = Count("AnyThink native load flow_placement"), banner = Count("AnyThink banner load banner_placement");
        // With neither ad ready, ShowFlowAd shows nothing and starts one load of each.
        ads.ShowFlowAd();
        Scene.Wait(0.2f);
        Assert.Equal((native + 1, banner + 1), (Count("AnyThink native load flow_placement"), Count("AnyThink banner load banner_placement")));

        // Loads succeed again, so only the banner is loaded before the next call. The banner then
        // appears at the mid-screen rect while the native ad is loaded but not shown.
        ATStandIn.FailLoads = false;
        ads.bannerAd.loadBannerAd();
        Scene.Wait(0.2f);
        ads.ShowFlowAd();
        Scene.Wait(0.2f);
        Assert.True(Scene.Logged("AnyThink banner at ATRect(0,960 1080x150)"));
        Assert.Equal(1, Count("AnyThink native show"));
        Assert.True(ads.flowAd.AdvPlaIsRead());
    }

    [Fact]
    public void FullScreenVideoCompleteAndIncomplete()
    {
        Scene.LoadAndLogin();
        var ms = MySentManager.GetInstance();
        int ok = 0; string fail = null;
        // The emitted incomplete close must report the fixed "not finished" message through the
        // error callback.
        ms.ShowFullVideoAd(null, () => ok++, e => fail = e);
        var close = Json("adType", "FULL_SCREEN_VIDEO"); close.AddField("is_complete", false);
        EventBus.GetInstance().Emit("--ad-close--", close);
        Assert.Equal("全屏视频广告未看完", fail);
        Scene.Wait(0.5f);
        ms.ShowFullVideoAd(null, () => ok++, e => fail = e);
        Scene.Wait(0.5f);
        Assert.Equal(1, Count("AnyThink interstitial show fullvideo_placement"));
        Assert.Equal(1, ok);
        // an interstitial shown after it answers to its own listener: its close runs its callback and reloads it
        GameManager.GetInstance().GetGameData().config.interInterval = 0;
        int inter = 0, loads = Count("AnyThink interstitial load inter_placement");
        AdController.GetInstance().ShowInterAd(() => inter++);
        Scene.Wait(0.5f);
        Assert.Equal((1, 1), (inter, ok));
        Assert.Equal(loads + 1, Count("AnyThink interstitial load inter_placement"));
    }

    // eCPM configs downloaded; loads carry their group, and AdLoaderBase resets on the first load of the day
    [Fact]
    public void EcpmConfigsDownloadedAndRewardLoadsCarryTheirGroup()
    {
        Scene.Load();
        ATStandIn.Prices["reward_placement"] = 120;
        // Waits out loading, then accepts the toggle and taps the login button, because Scene.Load
        // does not log in. The eCPM configs are downloaded after this.
        Scene.Wait(5.5f);
        Scene.Run("toggle Canvas/WXLoadingUI/toggle on");
        Scene.Run("click Canvas/WXLoadingUI/wxBtn");
        Scene.Wait(2);
        var mgr = EcpmDataMgr.instance;
        Assert.All(new[] { mgr.rewardJson, mgr.instlJson, mgr.flowJson }, j => Assert.Contains("start_ecpm", j));
        Assert.Equal(1, Count("AnyThink rewarded video load reward_placement extra={level1=300}"));

        // The price of 120 set earlier is expected to move the next reward load from group 300 up
        // to group 500.
        MySentManager.GetInstance().ADVideo(Json("pos", "bubble"));
        Scene.Wait(1);
        Assert.Equal(1, Count("AnyThink rewarded video load reward_placement extra={level1=500}"));

        // 86400000 ms is one day, so the stored day key falls on an earlier day. The next load
        // then resets the request count to 0 and starts again from group 300.
        PlayerPrefs.SetString("diff_day_key_REWARD_VIDEO", (Constant.GetTimeStamp(true) - 86400000L).ToString());
        MySentManager.GetInstance().ADVideo(Json("pos", "bubble"));
        Scene.Wait(1);
        Assert.Equal(2, Count("AnyThink rewarded video load reward_placement extra={level1=300}"));
        Assert.Equal(0, SharedPreUtils.GetInstance().getInt("request_ad_num_REWARD_VIDEO"));
    }

    // EcpmGroupBase's start, up, down and time-step groups on a small config, from level 0 too
    [Fact]
    public void EcpmGroupsStartUpDownAndTimeStep()
    {
        Scene.Load();
        Scene.Wait(1);
        Assert.NotNull(EcpmDataMgr.instance.flowJson);
        // A small config with four levels (300, 200, 100, 50). start_ecpm is 2, there are two
        // up_layer entries, down_layer is 1, and step_time is 60 then 1.
        EcpmDataMgr.instance.rewardJson = "{\"levels\":[{\"level\":[300,200,100,50]}],\"start_ecpm\":[2],\"up_layers\":[{\"up_layer\":[{\"layer\":[1,2]},{\"layer\":[99,1]}]}],\"down_layer\":[1],\"step_times\":[{\"step_time\":[60,1]}]}";
        var g = new RewardEcpmGroup();
        // A start_ecpm of 2 is expected to pick 200, the second entry in the list.
        Assert.Equal(200, g.getStartEcpmGroupName(1));
        Assert.Equal(300, g.nextUpEcpmGroupName(1, 60));
        g.updateRequestNum(); g.updateRequestNum();
        // After two recorded requests, the same up query gives 200 instead of 300, so the up
        // answer depends on the request count.
        Assert.Equal(200, g.nextUpEcpmGroupName(1, 60));
        // Going down from 200 steps one entry to 100. At 50, the last entry, the answer stays at
        // 50.
        Assert.Equal(100, g.nextDownEcpmGroupName(1, 200));
        Assert.Equal(50, g.nextDownEcpmGroupName(1, 50));
        long now = Constant.GetTimeStamp(true);
        // 61 s since the last change passes the 60 s step time and moves 100 up to 200, while 30 s
        // gives -1, meaning no change.
        Assert.Equal(200, g.nextEcpmGroupNameForTime(1, now - 61000, 100));
        Assert.Equal(-1, g.nextEcpmGroupNameForTime(1, now - 30000, 100));
        // level 0 reads the first level
        Assert.Equal((200, 100, 200), (g.nextUpEcpmGroupName(0, 60), g.nextDownEcpmGroupName(0, 200), g.nextEcpmGroupNameForTime(0, now - 61000, 100)));
    }
}
