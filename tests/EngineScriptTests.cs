/*
 * Builds single game scripts on a bare, inactive root and checks their behaviour frame by frame;
 * one test instead goes through the full scene for effects. Root resets the scene and returns an
 * inactive object, so components added under it run no Awake or OnEnable until the test activates
 * it. That lets a test set fields first and observe the exact activation order. Add and Child hang
 * new objects under the root, and EnergyPrefab keeps its Energy under an inactive parent so the
 * template itself never runs. Time moves only through EngineLoop.RunFrame and Scene.Wait.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scripts built alone (inactive root, then activated): frame order, pool, effects, buttons and list items.
[Collection("Engine")]
public class EngineScriptTests
{
    static GameObject Root() { Scene.Reset(); var r = new GameObject("Root"); r.SetActive(false); return r; }
    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }
    static GameObject Child(GameObject parent, string name) { var go = new GameObject(name); go.transform.SetParent(parent.transform, false); return go; }
    static GameObject EnergyPrefab(GameObject root) { var p = Child(root, "Prefabs"); p.SetActive(false); return Add<Energy>(p, "Energy").gameObject; }

    // Frame order and HorseRaceLamp: Awake/OnEnable on activation, Start next frame before Update, then Invoke, tween, coroutine.
    [Fact]
    public void EngineScriptLifecycleOrderAndHorseRaceLampDraw()
    {
        var root = Root();
        var pool = Add<ObjectPool>(root, "ObjectPool");
        var lamp = Add<HorseRaceLamp>(root, "Lamp");
        // Reward slots sit 100 apart on x, so the halo's x tells which slot it is on: 100 is slot
        // 1, 400 is slot 4.
        for (int i = 0; i < lamp.rewardTransArr.Length; i++) lamp.rewardTransArr[i].localPosition = new Vector3(100 * i, 0, 0);
        var prefab = EnergyPrefab(root);
        // Singletons are set on activation, so before it the lamp has none and after it both the
        // lamp and the pool are found.
        Assert.Null(HorseRaceLamp.GetInstance());
        root.SetActive(true);
        Assert.Same(lamp, HorseRaceLamp.GetInstance());
        Assert.Same(pool, ObjectPool.instance);
        // A piece from the pool is enabled at once, so its HideObj invoke and tween have already
        // started. Its sprite is set only in Start on the next frame.
        var energy = pool.GetObject(prefab, Vector3.zero, Quaternion.identity, root.transform).GetComponent<Energy>();
        Assert.True(energy.IsInvoking("HideObj") && LeanTween.isTweening(energy.gameObject));
        Assert.Null(energy.image.sprite);
        EngineLoop.RunFrame();
        Assert.Contains(energy.image.sprite, energy.spriteArr);
        Scene.Wait(0.3f);
        // After 0.3 s the halo has stepped from slot 0 to slot 1.
        Assert.Equal(100, lamp.HaloImgTransform.position.x);
        // Drawing slot 4 sets isOnClickPlaying for the spin, logs the index and leaves the halo at
        // slot 4's x once done.
        lamp.OnClickDrawFun(new JSONObject("{\"pos\":4}"), "p");
        Scene.Wait(1);
        // About 1.3 s after the piece was enabled its tween is over but it still shows; by 2.1 s
        // it has hidden.
        Assert.False(LeanTween.isTweening(energy.gameObject));
        Assert.True(energy.gameObject.activeSelf);
        Scene.Wait(0.8f);
        Assert.False(energy.gameObject.activeSelf);
        Assert.True(lamp.isOnClickPlaying);
        Scene.Wait(4);
        Assert.False(lamp.isOnClickPlaying);
        Assert.True(Scene.Logged("中奖物品索引是：4号"));
        Scene.Wait(1);
        Assert.Equal(400, lamp.HaloImgTransform.position.x);
    }

    // Preload, get from the pool or new once the free ones are out (a preloaded piece is queued once),
    // Energy's return 2 s after enable, MaxCount 0 destroys after t.
    [Fact]
    public void EngineScriptObjectPoolWithEnergy()
    {
        var root = Root();
        var pool = Add<ObjectPool>(root, "ObjectPool");
        var parent = Child(root, "Parent").transform;
        var prefab = EnergyPrefab(root);
        root.SetActive(true);
        EngineLoop.RunFrame();
        // Preloaded copies are created inactive under the given parent.
        pool.Preload(prefab, 2, parent);
        Assert.Equal(2, parent.childCount);
        Assert.False(parent.GetChild(0).gameObject.activeSelf);
        Scene.Wait(2.1f);
        // GetObject reuses the first preloaded copy: it stays under its preload parent but takes
        // the requested position.
        var a = pool.GetObject(prefab, new Vector3(5, 0, 0), Quaternion.identity, root.transform);
        Assert.Same(parent.GetChild(0).gameObject, a);
        Assert.True(a.activeSelf);
        Assert.Equal(5, a.transform.position.x);
        pool.GetObject(prefab, Vector3.zero, Quaternion.identity, parent);
        // The second call takes the other preloaded copy. The third finds none free, so it makes a
        // new one named like the prefab without a "(Clone)" suffix.
        var c = pool.GetObject(prefab, Vector3.zero, Quaternion.identity, parent);
        Assert.Equal(3, parent.childCount);
        Assert.NotSame(a, c);
        Assert.Equal("Energy", c.name);
        Scene.Wait(1.9f);
        Assert.True(c.activeSelf);
        Scene.Wait(0.2f);
        Assert.All(parent.GetComponentsInChildren<Energy>(true), e => Assert.False(e.gameObject.activeSelf));
        // Returned pieces come back in queue order, so the first preloaded one is handed out
        // again.
        Assert.Same(a, pool.GetObject(prefab, Vector3.zero, Quaternion.identity, parent));
        // A negative MaxCount is stored as 0.
        pool.MaxCount = -1;
        Assert.Equal(0, pool.MaxCount);
        pool.PutObject(a, 0.5f);
        Scene.Wait(0.4f);
        Assert.True(a != null && a.activeSelf);
        Scene.Wait(0.2f);
        // Unity's overloaded == reports the destroyed object as null; until the delay ends it is
        // still active.
        Assert.True(a == null);
    }

    // ButtonClickInterval locks its button after a tap, frees it after 1.5 s of scaled time, and on disable.
    [Fact]
    public void EngineScriptButtonClickIntervalWaitsOnScaledTime()
    {
        var root = Root();
        Add<AudioCtrl>(root, "AudioCtrl");
        var btn = Add<Button>(root, "Btn");
        btn.gameObject.AddComponent<ButtonClickInterval>();
        root.SetActive(true);
        EngineLoop.RunFrame();
        // Clicking with a null event still runs the button's click path, and the interval
        // component turns interactable off.
        btn.OnPointerClick(null);
        Assert.False(btn.interactable);
        // With timeScale 0, 3 s of frames move no scaled time, so the lock holds. Once time runs
        // again it lifts between 1.4 and 1.6 s.
        Time.timeScale = 0;
        Scene.Wait(3);
        Assert.False(btn.interactable);
        Time.timeScale = 1;
        Scene.Wait(1.4f);
        Assert.False(btn.interactable);
        Scene.Wait(0.2f);
        Assert.True(btn.interactable);
        btn.OnPointerClick(null);
        // Disabling the object during a lock restores interactable at once.
        btn.gameObject.SetActive(false);
        Assert.True(btn.interactable);
    }

    // TurntableButton's ring spins and its dot pulses (two beats, 2 s rest) until stopped; TurntableLight's sprite by colour.
    [Fact]
    public void EngineScriptTurntableButtonAnimationsAndLight()
    {
        var root = Root();
        var tb = Add<TurntableButton>(root, "TurntableBtn");
        var ring = Child(tb.turntable, "turntableIn").transform;
        var light = Add<Image>(root, "Light").gameObject.AddComponent<TurntableLight>();
        root.SetActive(true);
        EngineLoop.RunFrame();
        tb.PlayTurntableBtnAllAnimation();
        tb.PlayRadDotAnimation();
        // Peak steps 30 frames per simulated second for s seconds and returns the largest x scale
        // the dot reached. A beat shows as a value above 1 and a rest as exactly 1.
        float Peak(float s) { float m = 0; for (float t = 0; t < s; t += 1f / 30) { EngineLoop.RunFrame(); m = Math.Max(m, tb.radDot.transform.localScale.x); } return m; }
        // The 0.3, 1.8 and 0.5 s windows land on a beat, the rest and the next beat, while the
        // ring keeps turning under a tween.
        Assert.True(Peak(0.3f) > 1.1f);
        var turned = ring.rotation;
        Assert.Equal(1, Peak(1.8f), 3);
        Assert.NotEqual(turned, ring.rotation);
        Assert.True(Peak(0.5f) > 1.1f);
        Assert.True(LeanTween.isTweening(ring.gameObject));
        // Scaling the turntable to 2 before stopping shows that stop resets its scale to one.
        // After the stop the ring's rotation no longer changes and the dot is hidden with no
        // tween.
        tb.turntable.transform.localScale = Vector3.one * 2;
        tb.StopTurntableBtnAllAnimation();
        tb.StopRadDotAnimation();
        turned = ring.rotation;
        Assert.Equal(1, Peak(3), 3);
        Assert.Equal(turned, ring.rotation);
        Assert.Equal(Vector3.one, tb.turntable.transform.localScale);
        Assert.False(tb.radDot.activeSelf || LeanTween.isTweening(tb.radDot));
        var sprites = new[] { light.lightWS, light.lightYS, light.lightRS };
        for (int n = 0; n < 3; n++) { light.ShowColor(n); Assert.Same(sprites[n], light.GetComponent<Image>().sprite); }
        // An index outside 0–2, here 5, shows lightRS.
        light.ShowColor(5);
        Assert.Same(light.lightRS, light.GetComponent<Image>().sprite);
    }

    // A download that fails leaves each EcpmDataMgr config null and logs it.
    [Fact]
    public void EngineScriptEcpmConfigsStayNullWhenDownloadFails()
    {
        var old = Environment.GetEnvironmentVariable("UNITY_HOST_ALIASES");
        // Binding port 0 lets the OS choose a free port. Stopping the listener right away leaves
        // nothing listening there, so requests to it are refused.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        try
        {
            var root = Root();
            // The config host is aliased to that closed port before the manager is added, so its
            // downloads at activation fail. The finally restores the earlier value for later
            // tests.
            Environment.SetEnvironmentVariable("UNITY_HOST_ALIASES", "ads-config.example=127.0.0.1:" + port);
            var mgr = Add<EcpmDataMgr>(root, "EcpmDataMgr");
            root.SetActive(true);
            Scene.Wait(0.5f);
            Assert.True(Scene.Logged("激励视屏分级策略没有配置") && Scene.Logged("插屏分级策略没有配置") && Scene.Logged("信息流分级策略没有配置"));
            // All three logs appear and all three config fields stay null.
            Assert.True(mgr.rewardJson == null && mgr.instlJson == null && mgr.flowJson == null);
        }
        finally { Environment.SetEnvironmentVariable("UNITY_HOST_ALIASES", old); }
    }

    // Energy pieces from the pool and back, flying coin, "+N" text, the removal effect's colour by each tile's tag.
    [Fact]
    public void EngineScriptEffectsThroughScene()
    {
        Scene.Load();
        var fx = EffectsManager.GetInstance();
        var pieces = fx.energyParentObj.transform;
        // The effects manager keeps ten pooled pieces. A release shows between five and nine of
        // them near the point, each given a Rigidbody, without adding children.
        Assert.Equal(10, pieces.childCount);
        fx.PlayEnergyReleaseAni(new Vector3(1, 2, 0));
        var shown = pieces.GetComponentsInChildren<Energy>().Select(e => e.gameObject).ToArray();
        Assert.InRange(shown.Length, 5, 9);
        Assert.Equal(10, pieces.childCount);
        Assert.All(shown, g => Assert.True(g.GetComponent<Rigidbody>() != null && Math.Abs(g.transform.position.x - 1) <= 0.3f));
        Scene.Wait(2.1f);
        // 2.1 s later every shown piece is inactive again with its Rigidbody removed.
        Assert.All(shown, g => Assert.True(!g.activeSelf && g.GetComponent<Rigidbody>() == null));

        var canvas = GameCtrl.GetInstance().canvas.transform;
        bool flown = false;
        // The coin flies between x 300 and the red money icon. Midway its x lies strictly between
        // the two, and by 1.1 s the callback has run and the coin is destroyed.
        fx.PlayFlyEggOrCoin(new Vector3(300, 0, 0), true, () => flown = true);
        fx.PlayAddCoinTextEffect(25, false);
        var coin = canvas.Find("RedIcon(Clone)");
        var text = canvas.Find("AddGoldText(Clone)");
        float y0 = text.localPosition.y, x = fx.redMoneyIcon.transform.position.x;
        Assert.Equal("+25", text.GetComponentInChildren<Text>().text);
        // The "+25" text starts 200 below the gold icon's y. By 1.1 s it has risen 80 while still
        // fully opaque, and by 2.6 s it is destroyed.
        Assert.Equal(fx.goldMoneyIcon.transform.position.y - 200, y0, 2);
        Scene.Wait(0.5f);
        Assert.InRange(coin.position.x, Math.Min(x, 300) + 1, Math.Max(x, 300) - 1);
        Scene.Wait(0.6f);
        Assert.True(flown && coin == null);
        Assert.Equal(y0 + 80, text.localPosition.y, 2);
        Assert.Equal(1, text.GetComponentInChildren<Text>().color.a, 2);
        Scene.Wait(1.5f);
        Assert.True(text == null);

        var gm = GameManager.GetInstance();
        // Each tile prefab's tag picks a particle start colour; the last child under the manager
        // is the effect just made.
        var cases = new[] { (gm.redStarPrefab, "ff4f04"), (gm.blueStarPrefab, "00f4fc"), (gm.yellowStarPrefab, "fcea03"), (gm.purpleStarPrefab, "fe58eb"), (gm.greenStarPrefab, "5cf600") };
        foreach (var (tile, hex) in cases)
        {
            fx.InstantRemoveEffect(fx.transform, tile.tag);
            Assert.Equal(Constant.HexToColor(hex), fx.transform.GetChild(fx.transform.childCount - 1).GetComponent<ParticleSystem>().startColor);
        }
        // A tag outside the five, such as "Red" with a capital, keeps the colour of the starEffect
        // template.
        fx.InstantRemoveEffect(fx.transform, "Red");
        Assert.Equal(fx.starEffect.GetComponent<ParticleSystem>().startColor, fx.transform.GetChild(fx.transform.childCount - 1).GetComponent<ParticleSystem>().startColor);
    }

    /// <summary>
    /// Records the item passed to the click callback, so the test can check which info a tap
    /// reports.
    /// </summary>
    class Picker : IOnClickCashItem { public CashItemInfo Picked; public void OnClickClockInCashItem(CashItemInfo info) => Picked = info; }

    // The list items ClockInCashItem, CashRecordItem and TurntableRecordItem fed with their data.
    [Fact]
    public void EngineScriptListItemsShowTheirData()
    {
        var root = Root();
        var clock = Add<ClockInCashItem>(root, "ClockIn");
        clock.colorNormalMoney = Color.black; clock.colorSelectedMoney = Color.red; clock.colorDisabledMoney = Color.gray;
        var cash = Add<CashRecordItem>(root, "CashRecord");
        cash.colorNormalText = Color.black; cash.colorRedText = Color.red;
        foreach (var t in new[] { cash.textRecordTime, cash.textRecordNum, cash.textRecordStatus }) t.gameObject.AddComponent<ContentSizeFitter>();
        var record = Add<TurntableRecordItem>(root, "TurntableRecord");
        root.SetActive(true);
        EngineLoop.RunFrame();

        var picker = new Picker();
        var info = new CashItemInfo { id = 7, money = 1.5f, clockIndays = 3 };
        clock.Init(info, picker);
        Assert.Equal("连续打卡3天", clock.textTitle.text);
        Assert.Equal("1.50元", clock.textMoney.text);
        Assert.True(clock.imgBgNormal.gameObject.activeSelf && !clock.imgBgSelected.gameObject.activeSelf);
        // Selecting with the matching id swaps the normal background for the selected one and
        // colours the amount with colorSelectedMoney.
        clock.MaybeSelect(7);
        Assert.True(clock.imgBgSelected.gameObject.activeSelf && !clock.imgBgNormal.gameObject.activeSelf);
        Assert.Equal(Color.red, clock.textMoney.color);
        clock.btnCash.OnPointerClick(null);
        Assert.Same(info, picker.Picked);
        // Re-running Init with disabled set shows the disabled background and colorDisabledMoney.
        clock.Init(new CashItemInfo { id = 8, money = 0.3f, clockIndays = 7, disabled = true }, picker);
        Assert.True(clock.imgBgDisabled.gameObject.activeSelf && !clock.imgBgNormal.gameObject.activeSelf);
        Assert.Equal(Color.gray, clock.textMoney.color);

        long time = 1700000000;
        // time is Unix seconds and is shown in local time as MM/dd HH:mm:ss; the amount gets two
        // decimals and desc becomes the status text.
        cash.Init(new JSONObject("{\"time\":" + time + ",\"amount\":0.3,\"desc\":\"审核中\",\"status\":1}"));
        Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime.ToString("MM/dd HH:mm:ss"), cash.textRecordTime.text);
        Assert.Equal("0.30元", cash.textRecordNum.text);
        Assert.Equal("审核中", cash.textRecordStatus.text);
        Assert.Equal(Color.black, cash.textRecordNum.color);
        // Status 1 keeps the normal colour, while status 4 turns the text red.
        cash.Init(new JSONObject("{\"time\":" + time + ",\"amount\":1,\"desc\":\"失败\",\"status\":4}"));
        Assert.Equal(Color.red, cash.textRecordTime.color);

        record.Init(time, "金币", 300);
        Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime.ToString("yyyy.M.d"), record.textTime.text);
        Assert.Equal("金币", record.textReward.text);
        Assert.Equal("300", record.textNum.text);
        // A count of 1 leaves the count text empty, so a single prize shows by name alone.
        record.Init(time, "一瓶水", 1);
        Assert.Equal("", record.textNum.text);
    }
}
