using System.Collections.Generic;
using System.Linq;
using AndroidApp;
using AnyThinkAds.Api;
using UnityEngine;
using Xunit;

// The Android side: WeChat login, native messages, black box, news rewards, ad events, head icon.
[Collection("Engine")]
public class AndroidSideTests
{
    static string Last(string part) { lock (Scene.Log) return Scene.Log.LastOrDefault(l => l.Contains(part)) ?? ""; }
    static int Count(string part) { lock (Scene.Log) return Scene.Log.Count(l => l.Contains(part)); }
    static JSONObject Posted(string route)
    {
        string line = Last("PostRequest, url: " + route + ",");
        return new JSONObject(line.Substring(line.IndexOf("data: ") + 6).Replace("   ts ", ""));
    }
    static MainUI Main => Scene.Get<MainUI>("Canvas/MainUI");
    // The box data file's path is a static taken at first use; point it at this test's data folder, as the app's reader does.
    static void LoadAndLoginWithBoxFile()
    {
        Scene.Load();
        AndroidJosnTool.filepath = Application.persistentDataPath + "/BXAWARDJSON.json";
        Scene.Wait(5.5f);
        Scene.Run("toggle Canvas/WXLoadingUI/toggle on");
        Scene.Run("click Canvas/WXLoadingUI/wxBtn");
        Scene.Wait(2);
    }

    // LoginWX raises WX_LOGIN_SUCCESS with the bridge's code, which user/wxbind sends.
    [Fact]
    public void LoginWXRaisesSuccessWithTheCode()
    {
        Scene.Load();
        JSONObject got = null;
        EventBus.GetInstance().AddListener(EventDef.WX_LOGIN_SUCCESS, p => got = p as JSONObject);
        MySentManager.GetInstance().LoginWX();
        Scene.Wait(0.5f);
        Assert.StartsWith("wx_", got["code"].str);
        Assert.Equal(got["code"].str, Posted("user/wxbind")["code"].str);
    }

    // Data or error to the handler by key, auto-remove, an unknown key throws.
    [Fact]
    public void OnMessageReceiveDispatchesByKey()
    {
        Scene.Load();
        var sent = MySentManager.GetInstance();
        var got = new List<string>();
        string once = sent.AddMessageHandler(d => got.Add("data " + d["n"].i), e => got.Add("error " + e));
        string failing = sent.AddMessageHandler(d => got.Add("data " + d["n"].i), e => got.Add("error " + e));
        string kept = sent.AddMessageHandler(d => got.Add("kept " + d["n"].i), null, false);
        Scene.Run("send MySentManager OnMessageReceive {\"handler\":\"" + once + "\",\"data\":{\"n\":1}}");
        Scene.Run("send MySentManager OnMessageReceive {\"handler\":\"" + failing + "\",\"data\":{\"n\":2},\"error\":\"bad\"}");
        Scene.Run("send MySentManager OnMessageReceive {\"handler\":\"" + kept + "\",\"data\":{\"n\":3}}");
        Scene.Run("send MySentManager OnMessageReceive {\"handler\":\"" + kept + "\",\"data\":{\"n\":4}}");
        sent.CallAndroidNativeAsyncFunc("noSuchAction", null, e => got.Add("error " + e));
        Scene.Wait(0.1f);
        Assert.Equal(new[] { "data 1", "error bad", "kept 3", "kept 4", "error unknown action: noSuchAction" }, got);
        Assert.Empty(Scene.Errors);
        Scene.Run("send MySentManager OnMessageReceive {\"handler\":\"" + once + "\",\"data\":{\"n\":5}}");
        Assert.Contains(Scene.Errors, e => e.Contains("msg has no corresponding handler"));
        Assert.Equal(5, got.Count);
    }

    // The black box is stored when the SDK answers, sent with register and login, asked again every 30 s.
    [Fact]
    public void BlackBoxStoredSentAndAskedAgain()
    {
        Scene.LoadAndLogin();
        var data = GameManager.GetInstance().GetGameData().data;
        Assert.Equal(AndroidApp.TongdunManager.BlackBox, data.black_box);
        Assert.Equal(data.black_box, SharedPreUtils.GetInstance().getstring("black_box"));
        Assert.Equal(data.black_box, Posted("user/login")["black_box"].str);
        RequestUtils.UserRegister("user/register");
        Assert.Equal(data.black_box, Posted("user/register")["black_box"].str);
        SharedPreUtils.GetInstance().putstring("black_box", "0");
        data.black_box = null;
        Scene.Wait(30);
        Assert.Equal(AndroidApp.TongdunManager.BlackBox, data.black_box);
        Assert.Equal(data.black_box, SharedPreUtils.GetInstance().getstring("black_box"));
    }

    // The app's AddAward "120_30" sets both totals and refreshes the counters.
    [Fact]
    public void AppAddAwardUpdatesTotalsAndCounters()
    {
        Scene.LoadAndLogin();
        Scene.Run("send AndroidUICallUnity AddAward 120_30");
        Scene.Wait(0.4f);
        var data = GameManager.GetInstance().GetGameData().data;
        Assert.Equal((120, 30), (data.total_packet, data.fake_packet));
        Assert.Equal("120", Main.goldMoneyText.text);
        Assert.Equal("0.00元", Main.redMoneyText.text);
    }

    // The news button opens the guide (first_news_award) the first time, its go button the feed with
    // the data model, and the feed's goHome refreshes the news count left.
    [Fact]
    public void NewsButtonGuideFeedAndBack()
    {
        LoadAndLoginWithBoxFile();
        Assert.Equal("3", Main.newsSurplusText.text);
        Scene.Run("click Canvas/MainUI/newsBtn");
        var guide = Scene.Get<NewsGuideUI>("Canvas/NewsGuideUI");
        Assert.True(guide.gameObject.activeSelf);
        Assert.Contains("看1篇新闻立得 3000红包币", guide.guideText.text);
        Scene.Run("click Canvas/NewsGuideUI/goButton");
        var model = new JSONObject(Last("[baiduzx] data model").Substring(21));
        Assert.Equal(GameManager.GetInstance().token, model["token"].str);
        Assert.Equal(3, model["rwardMax"].i);
        Assert.Equal("2", Main.newsSurplusText.text);
        Scene.Wait(1.1f);
        Assert.False(guide.gameObject.activeSelf);

        // the app sent the read to the server: after a restart the game data still counts it
        Scene.Restart();
        AndroidJosnTool.filepath = Application.persistentDataPath + "/BXAWARDJSON.json";
        Scene.Wait(7);
        Assert.Equal("2", Main.newsSurplusText.text);
    }

    // After the first award the news button opens the feed at once, as do the small-video button and the
    // HeavenWinYB popup; at rwardMax reads the news red dot hides.
    [Fact]
    public void NewsFeedAtOnceUntilNoneLeft()
    {
        LoadAndLoginWithBoxFile();
        AndroidBX_AwardData.FristNewGetAward = 1;
        Scene.Run("click Canvas/MainUI/newsBtn");
        Assert.False(Scene.Find("Canvas/NewsGuideUI").activeSelf);
        Scene.Run("click Canvas/MainUI/smallVideoBtn");
        GameCtrl.GetInstance().OpenHeavenWinYBUI("go");
        Scene.Wait(0.1f);
        Scene.Run("click Canvas/HeavenWInYBUI/goBtn");
        Scene.Wait(0.1f);
        Assert.Equal(3, Count("[baiduzx] open feed"));
        Assert.False(Scene.Find("Canvas/HeavenWInYBUI").activeSelf);
        Assert.False(Main.newsRedDot.activeSelf);
    }

    // A rewarded video's show reports ad/adevent (its trace id, platform name, price), the
    // analytics event with the device fields, and SNCC.
    [Fact]
    public void VideoShowReportsAdEventAnalyticsAndSNCC()
    {
        Scene.LoadAndLogin();
        string trace = ADManager.GetInstance().reward_trace_uuid;
        var pos = new JSONObject();
        pos.AddField("pos", "turntable");
        MySentManager.GetInstance().ADVideo(pos);
        Scene.Wait(1);
        var ev = Posted("ad/adevent");
        string platform = ((EnumClass.AdPlatfrom)ATStandIn.FirmId("reward_placement")).ToString();
        Assert.Equal((trace, platform, (long)ATStandIn.Price("reward_placement"), "view"), (ev["trace_id"].str, ev["platform"].str, ev["ecpm"].i, ev["evt_type"].str));
        var td = new JSONObject(Last("[TDSDK] onEvent report_rewardad_show ").Split(" data=")[1]);
        var device = new JSONObject(UnityBridge.getRequestBody());
        Assert.Equal((device["imei"].str, device["device_id"].str, device["os_version"].str, "0", "1"),
            (td["imei"].str, td["td_device_id"].str, td["osv"].str, td["is_r"].str, td["os"].str));
        Assert.True(Scene.Logged("[SNCC] show"));
    }

    // Each ad type's event carries that type's trace id.
    [Fact]
    public void AdEventTraceIdByAdType()
    {
        Scene.Load();
        var ad = ADManager.GetInstance();
        (ad.banner_trace_uuid, ad.instl_trace_uuid, ad.full_trace_uuid, ad.flow_trace_uuid) = ("t2", "t4", "t5", "t6");
        var info = new ATCallbackInfo("{\"network_firm_id\":8,\"network_placement_id\":\"p\",\"adsource_price\":7.5}");
        foreach (int type in new[] { 2, 4, 5, 6 })
        {
            RequestUtils.JsonAdEvent("ad/adevent", type, "click", info);
            var ev = Posted("ad/adevent");
            Assert.Equal(("t" + type, type, "ylh", 7L), (ev["trace_id"].str, (int)ev["ad_type"].i, ev["platform"].str, ev["ecpm"].i));
        }
    }

    // After login the player's avatar URL becomes the head icon's sprite.
    [Fact]
    public void AvatarBecomesHeadIcon()
    {
        Scene.LoadAndLogin();
        string avatar = GameManager.GetInstance().GetGameData().playerInfo.avatar;
        Assert.Equal("http://127.0.0.1:" + Scene.Port + "/avatar.png", avatar);
        Assert.True(Scene.Logged("LoadImage success, URL: " + avatar));
        Assert.Equal(16, Main.headIcon.sprite.texture.width);
    }
}
