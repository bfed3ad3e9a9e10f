/*
 * Drives the game's request helpers, review mode, the update screen, expired-user handling, the
 * AES helpers and the daily reset against the server that Scene starts on Scene.Port. Each test
 * begins from Scene.Load, LoadAndLogin or Reset, so the engine, PlayerPrefs and statics are fresh.
 * Ask turns the callback-style RequestUtils.Request into a synchronous result by stepping the
 * engine loop until a callback fires. Sent and TweenErrors read what the game wrote to Scene.Log,
 * and WithEnv sets an environment variable only while its body runs. The Engine collection makes
 * these tests run one at a time on the shared engine and log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Requests through the server stand-in, review mode, update, expired user, AES and the daily reset.
[Collection("Engine")]
public class ServerTests
{
    /// <summary>
    /// Returns the data on success, or a code and message from the failure callback; both callbacks
    /// set done, so the wait stops at whichever fires first.
    /// </summary>
    static (JSONObject data, int code, string msg) Ask(string route, string body = "{}")
    {
        JSONObject data = null; int code = 0; string msg = null; bool done = false;
        RequestUtils.Request(route, new JSONObject(body), d => { data = d; done = true; }, (c, m) => { code = c; msg = m; done = true; });
        // At most 100 steps of 0.05 s, which is five seconds of engine time; if neither callback
        // has fired by then, the assert below fails with the route as its message.
        for (int i = 0; i < 100 && !done; i++) Scene.Wait(0.05f);
        Assert.True(done, route);
        return (data, code, msg);
    }

    /// <summary>
    /// Finds the latest log line the game writes when posting to this route, or null if there was
    /// none; the trailing comma keeps a route from matching a longer one that shares its prefix.
    /// </summary>
    static string Sent(string route) { lock (Scene.Log) return Scene.Log.LastOrDefault(l => l.StartsWith("PostRequest, url: " + route + ",")); }
    /// <summary>
    /// Counts the tween errors logged so far; a test compares two counts to see whether new ones
    /// appeared in between.
    /// </summary>
    static int TweenErrors() { lock (Scene.Log) return Scene.Log.Count(l => l.StartsWith("[Error] tween")); }
    static string Toast() => GameCtrl.GetInstance().canvas.GetComponentInChildren<ToastUI>().textContent.text;
    /// <summary>
    /// Sends n reward requests back to back without waiting on each, then waits half a second so
    /// the replies are handled before the caller checks counters.
    /// </summary>
    static void Videos(int n) { for (int i = 0; i < n; i++) RequestUtils.AdReward("ad/reward", new JSONObject("{\"pos_type\":\"t\"}")); Scene.Wait(0.5f); }

    static void WithEnv(string name, string value, Action body)
    {
        string old = Environment.GetEnvironmentVariable(name);
        Environment.SetEnvironmentVariable(name, value);
        // The finally restores the old value even when an assertion in body throws; restoring null
        // removes a variable that was unset before.
        try { body(); } finally { Environment.SetEnvironmentVariable(name, old); }
    }

    // Request's outcomes (data, code+msg, no server) and the helpers' bodies.
    [Fact]
    public void RequestOutcomesAndHelperBodies()
    {
        Scene.LoadAndLogin();
        var ok = Ask("ad/packet", "{\"packet\":0}");
        Assert.Equal(0, ok.code);
        Assert.True(ok.data.HasField("remain_packet"));
        // An unknown route comes back through the failure callback with the server's own code and
        // message, not as data.
        var other = Ask("no/route");
        Assert.Equal((200404, "接口不存在: no/route"), (other.code, other.msg));
        // Binds port 0 to get a free loopback port from the OS and releases it at once, so the
        // requests below target a port with no listener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int closed = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        WithEnv("GAME_SERVER_URL", "http://127.0.0.1:" + closed + "/", () =>
        {
            var none = Ask("user/open");
            // With nothing listening, the request fails with code -1 and some non-empty message.
            Assert.Equal(-1, none.code);
            Assert.False(string.IsNullOrEmpty(none.msg));
            // This listener closes its response without a body, so the game reports -1 with its
            // generic message instead of a connection error.
            var silent = new HttpListener();
            silent.Prefixes.Add("http://127.0.0.1:" + closed + "/");
            silent.Start();
            // BeginGetContext accepts a single request, which is enough for the one Ask below.
            silent.BeginGetContext(r => silent.EndGetContext(r).Response.Close(), null);
            var empty = Ask("user/open");
            silent.Stop();
            Assert.Equal((-1, "服务器错误"), (empty.code, empty.msg));
        });
        // The asserts below read the logged bodies: GamePatch nests its object under "set",
        // PayHistory adds size 100 to the page, and the other helpers put their argument under one
        // key.
        RequestUtils.GamePatch("game/patchData", new JSONObject("{\"lv\":2}"));
        RequestUtils.PayHistory("pay/history", 3);
        RequestUtils.AdFPacket("ad/fpacket", 7);
        RequestUtils.UserInit("user/init", 12);
        RequestUtils.UserWxBind("user/wxbind", "c1");
        Assert.Contains("data: {\"set\":{\"lv\":2}}", Sent("game/patchData"));
        Assert.Contains("data: {\"page\":3,\"size\":100}", Sent("pay/history"));
        Assert.Contains("data: {\"packet\":7}", Sent("ad/fpacket"));
        Assert.Contains("data: {\"ecpm\":12}", Sent("user/init"));
        Assert.Contains("data: {\"code\":\"c1\"}", Sent("user/wxbind"));
        // game/getConf and user/login were posted during LoadAndLogin, so these two lines check
        // the login flow's bodies.
        Assert.Contains("data: {\"loadall\":true}", Sent("game/getConf"));
        Assert.Contains("\"appver\":\"1.0.0\"", Sent("user/login"));
    }

    // Past the daily limit the server answers 200007, which blocks later videos.
    [Fact]
    public void VideoLimitSetsPassVideoLimit()
    {
        Scene.LoadAndLogin();
        // Fifty videos go past the daily limit, so the next video request gets 200007.
        Videos(50);
        bool failed = false;
        // failed can only be set through the last callback, which must run once the limit is
        // reached.
        MySentManager.GetInstance().ADVideo(new JSONObject("{\"pos\":\"wheel\"}"), null, () => failed = true);
        Scene.Wait(3);
        Assert.True(failed);
        Assert.True(GameManager.GetInstance().is_pass_video_limit);
        Assert.Equal("视频观看已达上限，请明天再播！", Toast());
    }

    // Game data patched in one session is read back at the next login.
    [Fact]
    public void PatchedGameDataReadBackAtNextLogin()
    {
        Scene.LoadAndLogin();
        RequestUtils.GamePatch("game/patchData", new JSONObject("{\"lv\":7}"));
        Scene.Wait(0.5f);
        // Restart keeps the same PlayerPrefs folder, so the next login uses the stored account;
        // the user/register check below confirms that no new registration happened.
        Scene.Restart();
        Scene.Wait(6);
        // Counts tween errors once the restart has settled and again a second later; equal counts
        // mean no tween keeps failing frame after frame.
        int tweenErrors = TweenErrors();
        Scene.Wait(1);
        Assert.Equal(tweenErrors, TweenErrors());
        Assert.False(Scene.Logged("user/register"));
        Assert.Equal(7, GameManager.GetInstance().lv);
        Assert.Equal("第7关", Scene.Get<Text>("Canvas/MainUI/curLvText").text);
        // Energy reads 3/5 here, while StartTests sees 4/5 right after a first login.
        Assert.Equal("3/5", Scene.Get<Text>("Canvas/MainUI/energyText").text);
    }

    // Super packet progress, then nothing once today's packet is taken.
    [Fact]
    public void SuperPacketProgressThenTakenToday()
    {
        Scene.LoadAndLogin();
        var hb = SuperHBManager.GetInstance();
        // A fresh login starts with 0 finished videos out of the 5 required.
        Assert.Equal((0, 5), (hb.cur_finish_count, hb.count));
        Videos(5);
        // After five videos, SendAdSuper refreshes the state so the text reports the packet as
        // ready to claim.
        hb.SendAdSuper();
        Scene.Wait(0.5f);
        Assert.Equal("超级红包已经激活,快去领取吧!", hb.GetSuperTextShow());
        RequestUtils.AdRewardSuper("ad/rewardSuper", new JSONObject("{\"pos_type\":\"superhb\",\"count\":5}"));
        Scene.Wait(0.5f);
        // Once the packet is claimed with count 5, the next SendAdSuper marks today's packet as
        // taken (1) and the text goes empty.
        hb.SendAdSuper();
        Scene.Wait(0.5f);
        Assert.Equal(1, hb.TodayIsGetSuperHB);
        Assert.Equal("", hb.GetSuperTextShow());
    }

    // The real-name form toasts its checks in order, shows tips without the agreement, then posts.
    [Fact]
    public void CertificationChecksThenPosts()
    {
        Scene.LoadAndLogin();
        GameCtrl.GetInstance().OpenCerificationUI();
        Scene.Wait(0.1f);
        const string P = "Canvas/CertificationUI/";
        // Each case fills both inputs and clicks agree; the expected toasts show the order of the
        // checks: empty name, name format, empty ID, then ID format.
        foreach (var (name, id, toast) in new[] { ("", "", "姓名不可为空！！！"), ("Tom", "", "姓名格式不正确！！！"),
            ("张三", "", "身份证号码不可为空"), ("张三", "123", "身份证号码格式不正确！！！") })
        {
            Scene.Run("type " + P + "nameInput " + name);
            Scene.Run("type " + P + "numInput " + id);
            Scene.Run("click " + P + "agreeBtn");
            Assert.Equal(toast, Toast());
        }
        Scene.Run("type " + P + "numInput 11010519491231002X");
        // With valid inputs but the agreement toggle off, the click shows the tips object and
        // posts nothing.
        Assert.False(Scene.Find(P + "tips").activeSelf);
        Scene.Run("click " + P + "agreeBtn");
        Assert.True(Scene.Find(P + "tips").activeSelf);
        Assert.Null(Sent("user/realName"));
        Scene.Run("toggle " + P + "toggle on");
        // a one-character name passes the form's checks; the server refuses it and the form stays
        Scene.Run("type " + P + "nameInput 张");
        Scene.Run("click " + P + "agreeBtn");
        Scene.Wait(1);
        Assert.Equal("姓名或身份证号码不正确", Toast());
        Assert.True(Scene.Find(P).activeSelf);
        Scene.Run("type " + P + "nameInput 张三");
        Scene.Run("click " + P + "agreeBtn");
        Scene.Wait(1);
        // A valid resubmission posts the ID under id_card, and success closes the form.
        Assert.Contains("\"id_card\":\"11010519491231002X\"", Sent("user/realName"));
        Assert.False(Scene.Find(P).activeSelf);
    }

    // Review mode (promotion off) hides money features, drops requests, plays from local storage; LoginUI quits or starts a local game.
    [Fact]
    public void ReviewModePlaysLocally() => WithEnv("GAME_SERVER_REVIEW", "1", () =>
    {
        // Only Load, not LoadAndLogin, so local level and energy can be stored before the login
        // that reads them.
        Scene.Load();
        SharedPreUtils.GetInstance().putInt("cur_lv", 3);
        SharedPreUtils.GetInstance().putInt("cur_energy", 4);
        Scene.Wait(5.5f);
        Scene.Run("toggle Canvas/WXLoadingUI/toggle on");
        Scene.Run("click Canvas/WXLoadingUI/wxBtn");
        Scene.Wait(2);
        // With GAME_SERVER_REVIEW set, login ends with isApprove true, the loading screen gone and
        // level 3 taken from local storage.
        Assert.True(GameManager.GetInstance().isApprove);
        Assert.False(Scene.Find("Canvas/LoadingUI").activeSelf);
        Assert.Equal("第3关", Scene.Get<Text>("Canvas/MainUI/curLvText").text);
        Assert.Equal("3/5", Scene.Get<Text>("Canvas/MainUI/energyText").text);
        var main = GameCtrl.GetInstance().mainUI.GetComponent<MainUI>();
        Assert.False(main.bubbleParent.activeSelf || main.withdrawObj.activeSelf || main.downObj.activeSelf);
        // No game/getConf post reaches the server in this mode.
        Assert.False(Scene.Logged("SendPost, url: http://127.0.0.1:" + Scene.Port + "/game/getConf"));
        // cur_lv changes to 5 before LoginUI reopens, so the later loginBtn click can be seen to
        // start a new local game from storage.
        SharedPreUtils.GetInstance().putInt("cur_lv", 5);
        Scene.Find("Canvas/LoginUI").SetActive(true);
        Scene.Wait(0.1f);
        Scene.Run("click Canvas/LoginUI/exitBtn");
        // Quit is only logged, and the test goes on to the login button.
        Assert.True(Scene.Logged("[Application] Quit 0"));
        Scene.Run("click Canvas/LoginUI/loginBtn");
        Assert.Equal("第5关", Scene.Get<Text>("Canvas/MainUI/curLvText").text);
        Assert.False(Scene.Find("Canvas/LoginUI").activeSelf);
    });

    // An Appver header listing this version opens the update screen; download, install, link.
    [Fact]
    public void AppverOpensUpdateDownloadInstallLink() => WithEnv("GAME_SERVER_APPVER", "0.9.0,1.0.0", () =>
    {
        // The listed versions include 1.0.0, the version the game sends, so the update screen is
        // active after login.
        Scene.LoadAndLogin();
        const string P = "Canvas/UpdateVersionUI/";
        var ui = Scene.Get<UpdateVersionUI>(P);
        Assert.True(ui.gameObject.activeSelf);
        Scene.Run("click " + P + "downLoadBtn");
        Scene.Wait(1);
        // Download swaps the check panel for the progress panel, whose label ends in a percent
        // sign.
        Assert.False(ui.checkUpObj.activeSelf);
        Assert.True(ui.upObj.activeSelf);
        Assert.EndsWith("%", ui.pro.text);
        string line;
        // Exactly one install must be logged; the text after the prefix is the saved file's path,
        // and the file holds the body the server sent for the apk.
        lock (Scene.Log) line = Scene.Log.Single(l => l.StartsWith("[bridge] install apk "));
        Assert.StartsWith("stand-in apk", File.ReadAllText(line.Substring("[bridge] install apk ".Length)));
        Scene.Run("click " + P + "downText");
        Assert.True(Scene.Logged("[Application] OpenURL http://127.0.0.1:" + Scene.Port + "/apk/app.apk"));
        // a failed download is neither saved nor installed
        string got = null, missing = "http://127.0.0.1:" + Scene.Port + "/apk/none.apk";
        // A URL the server does not have: the callback must not run, and no file may exist at the
        // save path computed for it.
        DownLoadTool.instance.LoadFile(missing, "2", path => got = path);
        Scene.Wait(1);
        Assert.Null(got);
        Assert.False(File.Exists(DownLoadTool.GetSavePath(missing + "2", "2")));
    });

    // Code 200009 and a risky device both show the expired-user overlay and freeze time.
    [Fact]
    public void ExpiredUserAndRiskyDeviceFreeze()
    {
        Scene.LoadAndLogin();
        var gm = GameManager.GetInstance();
        // Login logged the device check as false, so the overlay starts hidden.
        Assert.True(Scene.Logged("是否是作弊的False"));
        Assert.False(gm.userExp.activeSelf);
        bool emitted = false;
        EventBus.GetInstance().AddListener("--user-exp--", o => emitted = true);
        gm.token = "expired";
        // A bad token makes user/open answer 200009, which raises --user-exp--, shows the overlay
        // and sets timeScale to 0.
        Assert.Equal(200009, Ask("user/open").code);
        Assert.True(emitted && gm.userExp.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Undoes the freeze so the device check below starts from a hidden overlay and running
        // time.
        gm.userExp.SetActive(false);
        Time.timeScale = 1;
        bool ran = false;
        // riskCallback is found by name through reflection and built with the overlay and an
        // action; callback(true) shows the overlay and freezes time without running the action.
        var proxy = (AndroidJavaProxy)Activator.CreateInstance(typeof(GameManager).Assembly.GetType("riskCallback"), gm.userExp, (Action)(() => ran = true));
        proxy.Invoke("callback", new object[] { true });
        Assert.True(gm.userExp.activeSelf && !ran);
        Assert.Equal(0f, Time.timeScale);
    }

    // AES-CBC round trip with a random IV in front; failures give null or "".
    [Fact]
    public void AesRoundTripAndFailures()
    {
        const string key = "0123456789abcdef", iv = "fedcba9876543210", body = "{\"msg\":\"你好\"}";
        string a = AESCBCUtils.encrypt(body, key, iv), b = AESCBCUtils.encrypt(body, key, iv);
        // Equal inputs encrypt differently because each call draws a new IV; the 16-byte UTF-8
        // body gives 32 bytes of ciphertext, which with the 16-byte IV makes 48.
        Assert.NotEqual(a, b);
        Assert.Equal(16 + 32, Convert.FromBase64String(a).Length);
        Assert.Equal(body, AESCBCUtils.decrypt(a, key, iv));
        // Bad Base64 and a key of the wrong size both return null instead of throwing.
        Assert.Null(AESCBCUtils.decrypt("%%%", key, iv));
        Assert.Null(AESCBCUtils.decrypt(a, "short", iv));
        // NetAes with its own pair: a round trip, or "" when its key/IV sizes do not fit AES.
        string enc = NetAes.encrypte(body);
        Assert.True(enc == "" || NetAes.decrypte(enc) == body);
        Assert.Null(NetAes.decrypte("%%%"));
    }

    // A new day zeroes the daily counters and the login flag; the same day keeps them.
    [Fact]
    public void NewDayResetsDailyCounters()
    {
        // Only Reset and no scene: GameData.Data is built directly, and its constructor reads the
        // prefs.
        Scene.Reset();
        var prefs = SharedPreUtils.GetInstance();
        foreach (var k in new[] { "cur_wheel_count", "cur_bubble_count", "cur_online_count", "cur_receive_count", "is_get_login_reward" }) prefs.putInt(k, 1);
        // A yyyy:MM:dd date for today keeps every counter at 1 in a new Data.
        prefs.putstring("last_login_time", DateTime.Now.ToString("yyyy:MM:dd"));
        var same = new GameData.Data();
        Assert.Equal((1, 1, 1, 1, true), (same.cur_wheel_count, same.cur_bubble_count, same.cur_online_count, same.cur_receive_count, same.is_get_login_reward));
        // Yesterday's date makes the constructor zero the counters, clear the flag and write the
        // zero back, so getInt returns 0 rather than the -1 default.
        prefs.putstring("last_login_time", DateTime.Now.AddDays(-1).ToString("yyyy:MM:dd"));
        var next = new GameData.Data();
        Assert.Equal((0, 0, 0, 0, false), (next.cur_wheel_count, next.cur_bubble_count, next.cur_online_count, next.cur_receive_count, next.is_get_login_reward));
        Assert.Equal(0, prefs.getInt("cur_wheel_count", -1));
    }
}
