/*
 * Checks the first start from a fresh Scene.Load: the panels GameCtrl holds, the loading bar's
 * progress and version text, and how long a toast lasts. It also checks that a first run registers
 * and that login is blocked until the agreement toggle is on, then ends on level 1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start's scene: load, register, login, level 1.
[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void SceneLoadsPanelsLoadingBarAndToast()
    {
        Scene.Load();
        var ctrl = GameCtrl.GetInstance();
        Assert.NotNull(ctrl.superHBUI);
        Assert.Equal("LoadingUI", ctrl.loadingUI.name);
        Scene.Wait(1);
        float bar = ctrl.GetLoadingProgress();
        // After one second of engine time the bar is only partly filled; LoadAndLogin waits 5.5 s
        // for it to fill.
        Assert.InRange(bar, 0.1f, 0.5f);
        Assert.StartsWith("version 1.0.0-", Scene.Get<Text>("Canvas/LoadingUI/versionText").text);
        ctrl.OpenToastUI("hello");
        Scene.Wait(0.1f);
        Assert.Equal("hello", ctrl.canvas.GetComponentInChildren<ToastUI>().textContent.text);
        Scene.Wait(4);
        // After four more seconds the toast's text component is destroyed, which Unity's == null
        // reports as true.
        Assert.True(ctrl.canvas.GetComponentInChildren<ToastUI>().textContent == null);
    }

    [Fact]
    public void FirstRunRegistersThenLoginStartsLevelOne()
    {
        Scene.Load();
        Scene.Wait(5.5f);
        // A first run registers on its own while loading and then shows WXLoadingUI.
        Assert.True(Scene.Logged("user/register"));
        Assert.True(Scene.Find("Canvas/WXLoadingUI").activeSelf);
        // Clicking before the toggle is on only shows a reminder toast, which is gone four seconds
        // later.
        Scene.Run("click Canvas/WXLoadingUI/wxBtn");
        var toast = GameCtrl.GetInstance().canvas.GetComponentInChildren<ToastUI>();
        Assert.Equal("请先同意隐私政策和用户协议", toast.textContent.text);
        Scene.Wait(4);
        Assert.True(toast.textContent == null);
        Scene.Run("toggle Canvas/WXLoadingUI/toggle on");
        Scene.Run("click Canvas/WXLoadingUI/wxBtn");
        Scene.Wait(2);
        Assert.True(Scene.Logged("user/wxbind"));
        Assert.True(Scene.Logged("game/getConf"));
        Assert.False(Scene.Find("Canvas/LoadingUI").activeSelf);
        // Level 1 builds a star grid of 100 cells.
        Assert.Equal(100, GameManager.GetInstance().starGrid.childCount);
        Assert.Equal("4/5", Scene.Get<Text>("Canvas/MainUI/energyText").text);
    }
}
