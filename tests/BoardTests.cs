/*
 * Drives the game's 10×10 tile board through the loaded scene and checks clearing, scoring, level
 * ends, energy, the tutorial, and the red-packet and reward popups. Each test logs in first. It
 * then retags tiles with Paint, so the groups a tap removes are fixed whatever colours the board
 * was dealt. Taps go through Scene.Run by starGrid child index; the tutorial shows #55 is
 * StarList[5,5], and #0 and #90 are used the same way as (0,0) and (9,0). Every score asserted
 * fits a group of n tiles giving 5·n² points. Timed UI is stepped with Scene.Wait, and server
 * answers with Until.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class BoardTests
{
    static GameManager Gm => GameManager.GetInstance();
    static MainUI Main => Scene.Get<MainUI>("Canvas/MainUI");

    // Runs frames until a server answer has been taken up (the server stand-in answers in real time).
    static void Until(Func<bool> done)
    {
        // Real elapsed time is used rather than game time, so an answer arriving on its own gets
        // up to 15 s. The final assert turns a timeout into a failure instead of a silent pass.
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 15000) { System.Threading.Thread.Sleep(5); EngineLoop.RunFrame(); }
        Assert.True(done());
    }

    static void Login()
    {
        Scene.LoadAndLogin();
        // Login is done only when the board holds 100 tiles and the top-left one is parented to
        // starGrid, so StarList and the grid agree before any Paint or tap.
        Until(() => Gm.starGrid.childCount == 100 && Gm.StarList[0, 0].transform.parent == Gm.starGrid);
    }

    static void Paint(Func<int, int, string> tag)
    {
        // Only tags change, not images; the grouping the tests rely on follows the tag.
        for (int r = 0; r < 10; r++) for (int c = 0; c < 10; c++) Gm.StarList[r, c].gameObject.tag = tag(r, c);
    }

    // Clears the board but three lone tiles at the bottom left: 97 tiles, 3 left over.
    static void ClearLevel()
    {
        // The bottom row's first three tiles get three different colours and everything else is
        // red. One tap at #0 then clears the 97 red tiles and leaves three lone tiles with no
        // move, which ends the level.
        Paint((r, c) => r == 9 && c < 3 ? new[] { "blue", "green", "purple" }[c] : "red");
        Scene.Run("click GameManager/starGrid/#0");
        Scene.Wait(2.5f);
    }

    [Fact]
    public void BoardTappedGroupClearsScoresAndCollapses()
    {
        Login();
        // Column 0 plus (9,1) and (9,2) form one 12-tile green group. The rest is a red/blue
        // checkerboard, so no other tile has a same-colour neighbour.
        Paint((r, c) => c == 0 || (r == 9 && c < 3) ? "green" : (r + c) % 2 == 0 ? "red" : "blue");
        Star fell = Gm.StarList[8, 1], shifted = Gm.StarList[0, 3];
        // (5,5) is red with only blue neighbours, so it is a lone tile: the tap removes nothing
        // and scores nothing.
        Scene.Run("click GameManager/starGrid/#55");
        Assert.Equal(100, Gm.HaveStar());
        Assert.Equal("0", Main.curScoreText.text);
        // Clearing the 12 green tiles gives 5·12² = 720.
        Scene.Run("click GameManager/starGrid/#0");
        Assert.Equal("720", Main.curScoreText.text);
        Assert.Same(Main.combos[2], Main.comboImage.sprite);
        Assert.Equal(88, Gm.HaveStar());
        // (8,1) drops one row into the hole left by (9,1), then the empty column 0 closes and it
        // shifts left to (9,0). Its row and col fields follow the array.
        Assert.Same(fell, Gm.StarList[9, 0]);
        Assert.Equal((9, 0), (fell.row, fell.col));
        // Column 3 loses nothing but moves left one place because column 0 emptied, which leaves
        // the last column null.
        Assert.Same(shifted, Gm.StarList[0, 2]);
        Assert.Null(Gm.StarList[0, 9]);
        // The 12 removed objects leave starGrid only after their effect, hence the wait before
        // counting children and reading the final slide position.
        Scene.Wait(1.1f);
        Assert.Equal(88, Gm.starGrid.childCount);
        Assert.Equal(new Vector3(-467.5f, -468.5f, 0), fell.transform.localPosition);
    }

    [Fact]
    public void BoardLevelEndAddsBonusRaisesLevelThenPopupAndPass()
    {
        Login();
        ClearLevel();
        Assert.Equal("3", Main.endLeaveNumLab.text);
        Assert.Equal("1820", Main.rewardNumLab.text);
        // 48865 is 5·97² = 47045 for the red group plus the 1820 bonus for three tiles left.
        Assert.Equal("48865", Main.curScoreText.text);
        Assert.Equal(2, Gm.lv);
        // The raised level is kept locally under cur_lv and posted as a set of lv.
        Assert.Equal(2, SharedPreUtils.GetInstance().getInt("cur_lv", 0));
        Assert.True(Scene.Logged("data: {\"set\":{\"lv\":2}}"));
        Assert.Equal(0, Gm.starGrid.childCount);
        var popup = Scene.Get<ReceiveCompleteUI>("Canvas/ReceiveCompleteUI");
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("x 100", popup.textReceiveNum.text);
        Scene.Wait(1);
        Scene.Run("click Canvas/ReceiveCompleteUI/sureBtn");
        Assert.False(popup.gameObject.activeSelf);
        var pass = Scene.Get<PassUI>("Canvas/PassUI");
        Assert.True(pass.gameObject.activeSelf && pass.passPanel.activeSelf && !pass.notEnergyPanel.activeSelf);

        // from level 3 on the target stays 5000: a 32-tile group (5120) on level 7 raises it
        Scene.Wait(1.1f);
        Scene.Run("click Canvas/PassUI/nextLvBtn");
        Scene.Wait(2.1f);
        // Setting lv skips levels 3 to 6. The group is green columns 0–2 (30 tiles) plus (8,3) and
        // (9,3), 32 tiles in all, for 5·32² = 5120. That passes the 5000 target and moves play to
        // level 8.
        Gm.lv = 7;
        Paint((r, c) => c < 3 || (c == 3 && r > 7) ? "green" : (r + c) % 2 == 0 ? "red" : "blue");
        Scene.Run("click GameManager/starGrid/#0");
        // 100 − 32 = 68 tiles remain when no move is left.
        Assert.Equal("68", Main.endLeaveNumLab.text);
        Scene.Wait(2.5f);
        Assert.Equal("获得5120分", Main.lvScoreText.text);
        Assert.Equal(8, Gm.lv);
    }

    // 10+ tiles left give no bonus; a score under the target keeps the level, no popup, and continue replays it
    [Fact]
    public void BoardLevelEndBelowTargetKeepsLevel()
    {
        Login();
        // (9,0) and (9,1) are the only same-colour pair. Elsewhere (r+c)%3 gives every neighbour a
        // different colour, so after one tap no move is left.
        Paint((r, c) => r == 9 && c < 2 ? "green" : new[] { "red", "blue", "yellow" }[(r + c) % 3]);
        Scene.Run("click GameManager/starGrid/#90");
        Assert.Equal("98", Main.endLeaveNumLab.text);
        Assert.Equal("0", Main.rewardNumLab.text);
        Scene.Wait(2.5f);
        // 5·2² = 20 points, under the target, so lv stays 1 and neither the receive popup nor the
        // pass panel opens.
        Assert.Equal("获得20分", Main.lvScoreText.text);
        Assert.Equal(1, Gm.lv);
        Assert.False(GameCtrl.GetInstance().receiveCompleteUI.activeSelf || GameCtrl.GetInstance().passUI.activeSelf);
        // continue spends one energy and plays the level again from 0
        int energy = Gm.energy;
        Scene.Run("click Canvas/MainUI/contentObj/continuePassBtn");
        Scene.Wait(3);
        Assert.Equal((energy - 1, 0, 100), (Gm.energy, Gm.score, Gm.starGrid.childCount));
    }

    [Fact]
    public void BoardPassPanelNextLevelNoEnergyVideoAndReceive()
    {
        // After the first level, nextLvBtn spends one energy, 4 at login going to 3, and posts it.
        // The next level opens with the red packet titled titleSpriteArr[4].
        Login();
        ClearLevel();
        Scene.Wait(1);
        Scene.Run("click Canvas/ReceiveCompleteUI/sureBtn");
        var pass = Scene.Get<PassUI>("Canvas/PassUI");
        Assert.Equal("再过<color=red>2关</color>即可提现<color=red>0.3元</color>", pass.contentText.text);
        Scene.Wait(1.1f);
        Scene.Run("click Canvas/PassUI/nextLvBtn");
        Assert.Equal("3/5", Main.energyText.text);
        Assert.True(Scene.Logged("data: {\"set\":{\"energy\":3}}"));
        Assert.False(pass.gameObject.activeSelf);
        var packet = Scene.Get<RedPacketUI>("Canvas/RedPacketUI");
        Assert.True(packet.gameObject.activeSelf);
        Assert.Same(packet.titleSpriteArr[4], packet.titleImg.sprite);
        Scene.Wait(2.1f);
        Assert.Equal("第2关", Main.curLvText.text);
        Assert.Equal(100, Gm.HaveStar());

        ClearLevel();
        Scene.Wait(1);
        Scene.Run("click Canvas/ReceiveCompleteUI/sureBtn");
        // With energy forced to 0 the same button opens the no-energy panel instead, and the level
        // stays at 3.
        Gm.energy = 0;
        Scene.Wait(1.1f);
        Scene.Run("click Canvas/PassUI/nextLvBtn");
        Assert.True(pass.notEnergyPanel.activeSelf && !pass.passPanel.activeSelf && Main.contentObj.activeSelf);
        Assert.Equal(3, Gm.lv);
        Scene.Wait(1.1f);
        Scene.Run("click Canvas/PassUI/getNowBtn");
        // getNowBtn plays a rewarded video. The energy panel opens only after the ad/rewardItem
        // answer with pos_type addenergy, hence Until.
        Until(() => pass.energyPanel.activeSelf);
        Assert.True(Scene.Logged("url: ad/rewardItem, data: {\"pos_type\":\"addenergy\""));
        Assert.True(pass.energyPanel.activeSelf && !pass.notEnergyPanel.activeSelf);
        Assert.Equal("+3", pass.energyAddText.text);
        Scene.Wait(1.1f);
        Scene.Run("click Canvas/PassUI/receiveBtn");
        // The +3 from the video takes 0 to 3, and continuing spends one, 3 to 2, and replays level
        // 3 with a full board.
        Assert.Equal("3/5", Main.energyText.text);
        Assert.False(pass.gameObject.activeSelf);
        Scene.Run("click Canvas/MainUI/contentObj/continuePassBtn");
        Assert.Equal("2/5", Main.energyText.text);
        Assert.False(Main.contentObj.activeSelf);
        Scene.Wait(2.1f);
        Assert.Equal("第3关", Main.curLvText.text);
        Assert.Equal(100, Gm.HaveStar());
    }

    [Fact]
    public void BoardEnergyRegenAddButtonAndContinue()
    {
        Login();
        Assert.Equal("4/5", Main.energyText.text);
        // 295 s in 0.5 s steps is enough to regenerate one energy from 4 to 5, and the new value
        // is posted.
        EngineLoop.RunFor(295, 0.5f);
        Assert.Equal("5/5", Main.energyText.text);
        Assert.True(Scene.Logged("data: {\"set\":{\"energy\":5}}"));
        // At full energy the continue button cannot be tapped, so the count stays at 5/5.
        Assert.StartsWith("! not clickable", Example.Program.Run("click Canvas/MainUI/contentObj/continuePassBtn"));
        Assert.Equal("5/5", Main.energyText.text);
        Scene.Run("click Canvas/MainUI/addEnergyBtn");
        var pass = Scene.Get<PassUI>("Canvas/PassUI");
        Assert.True(pass.gameObject.activeSelf && pass.notEnergyPanel.activeSelf);
        Scene.Wait(1.1f);
        // Here the panel is opened from the add button at full energy. The video's +3 leaves the
        // counter at 5/5, and 300 more seconds add nothing past 5, also in local prefs.
        Scene.Run("click Canvas/PassUI/getNowBtn");
        Until(() => pass.energyPanel.activeSelf);
        Scene.Wait(1.1f);
        Scene.Run("click Canvas/PassUI/receiveBtn");
        Assert.Equal("5/5", Main.energyText.text);
        EngineLoop.RunFor(300, 0.5f);
        Assert.Equal("5/5", Main.energyText.text);
        Assert.Equal(5, SharedPreUtils.GetInstance().getInt("cur_energy", 0));
    }

    [Fact]
    public void BoardTutorialStepsThenNewPlayerPacket()
    {
        Login();
        var help = HelpUI.GetInstance();
        // Step 1 shows panel 0 alone. Tapping the background moves to HelpStep2, which shows panel
        // 1, the pointing hand and the guide mask on the centre tile.
        Assert.True(help.helpInfoGroup.activeSelf && help.helpInfoPanelArray[0].gameObject.activeSelf);
        Assert.False(help.hand.activeSelf || help.helpInfoPanelArray[1].gameObject.activeSelf);
        Scene.Run("click Canvas/HelpUI/helpInfoGroupBgBtn");
        Assert.Equal(HelpUI.HelpState.HelpStep2, HelpUI.StepNum);
        Assert.True(help.helpInfoPanelArray[1].gameObject.activeSelf && !help.helpInfoPanelArray[0].gameObject.activeSelf);
        var centre = Gm.StarList[5, 5];
        Assert.True(help.hand.activeSelf);
        var size = centre.image.rectTransform.sizeDelta;
        // The hand sits half the tile's width right of and half its height below the tile's local
        // origin.
        Assert.Equal(centre.transform.TransformPoint(new Vector3(size.x / 2, -size.y / 2)), help.hand.transform.position);
        var guide = Scene.Get<Guide>("Canvas/GuideMask");
        Assert.True(guide.gameObject.activeSelf);
        Assert.Same(centre.image, guide.Target);
        Assert.Equal(centre.transform.position, guide.hole.transform.position);
        // Tapping the masked lone tile finishes the guide; the flag is kept in game data, in local
        // prefs and by a server set.
        Scene.Run("click GameManager/starGrid/#55");
        Assert.True(Gm.GetGameData().data.is_complete_guide);
        Assert.Equal(1, SharedPreUtils.GetInstance().getInt("is_complete_guide", 0));
        Assert.True(Scene.Logged("data: {\"set\":{\"is_complete_guide\":1}}"));
        Assert.True(help.helpInfoPanelArray[2].gameObject.activeSelf && !help.hand.activeSelf);
        Scene.Run("click Canvas/HelpUI/helpInfoGroupBgBtn");
        Assert.False(help.helpInfoGroup.activeSelf || guide.gameObject.activeSelf);
        var packet = Scene.Get<RedPacketUI>("Canvas/RedPacketUI");
        Assert.Same(packet.titleSpriteArr[5], packet.titleImg.sprite);
        // The give-up button of this first packet is still hidden after 2 s, so only getBtn is
        // offered.
        Scene.Wait(2);
        Assert.False(packet.giveupBtn.gameObject.activeSelf);
        Scene.Run("click Canvas/RedPacketUI/getBtn");
        Until(() => GameCtrl.GetInstance().receiveCompleteUI.activeSelf);
        // Taking it posts user/init with the rewarded placement's price cast to int as ecpm, then
        // shows the 3000 award.
        Assert.True(Scene.Logged("url: user/init, data: {\"ecpm\":" + (int)AnyThinkAds.Api.ATStandIn.Price("reward_placement") + "}"));
        Assert.False(packet.gameObject.activeSelf);
        var popup = Scene.Get<ReceiveCompleteUI>("Canvas/ReceiveCompleteUI");
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("x 3000", popup.textReceiveNum.text);
    }

    [Fact]
    public void BoardRedPacketKindsVideoPositionsGiveUpAndDailyLogin()
    {
        Login();
        var ctrl = GameCtrl.GetInstance();
        var packet = Scene.Get<RedPacketUI>("Canvas/RedPacketUI");
        // create_time is in milliseconds; it is set 2 × 86400000 ms before now before the packets
        // open.
        Gm.GetGameData().playerInfo.create_time = (Constant.GetTimeStamp(true) - 2 * 86400000L).ToString();
        foreach (var (kind, pos) in new[] { (1, "login"), (2, "windfall"), (3, "bubble"), (5, "pass") })
        {
            // Each round waits for a rewarded video to be ready, since getBtn plays one before the
            // ad/reward post.
            Until(() => MySentManager.GetInstance().isReadyToShow(EnumClass.AdType.REWARD_VIDEO));
            // Kind 1, the login packet, opens when the loading screen closes, and the other kinds
            // open by number. In each case the title sprite index is kind − 1.
            if (kind == 1) ctrl.CloseLoadingUI(); else ctrl.OpenRedPacketUI(kind);
            Assert.True(packet.gameObject.activeSelf, pos);
            Assert.Same(packet.titleSpriteArr[kind - 1], packet.titleImg.sprite);
            // Give-up appears between 1.7 and 1.9 s after opening.
            Scene.Wait(1.7f);
            Assert.False(packet.giveupBtn.gameObject.activeSelf);
            Scene.Wait(0.2f);
            Assert.True(packet.giveupBtn.gameObject.activeSelf);
            Scene.Run("click Canvas/RedPacketUI/getBtn");
            Until(() => ctrl.receiveCompleteUI.activeSelf);
            Assert.True(Scene.Logged("url: ad/reward, data: {\"pos_type\":\"" + pos + "\""), pos);
            Assert.False(packet.gameObject.activeSelf);
            Assert.True(ctrl.receiveCompleteUI.activeSelf, pos);
            ctrl.CloseReceiveUI();
        }
        // Once the login packet is taken, is_get_login_reward is 1 and closing the loading screen
        // again opens nothing.
        Assert.Equal(1, SharedPreUtils.GetInstance().getInt("is_get_login_reward", 0));
        Until(() => MySentManager.GetInstance().isReadyToShow(EnumClass.AdType.REWARD_VIDEO));
        ctrl.CloseLoadingUI();
        Assert.False(packet.gameObject.activeSelf);
        ctrl.OpenRedPacketUI(2);
        Scene.Wait(1.9f);
        Scene.Run("click Canvas/RedPacketUI/giveupBtn");
        Assert.False(packet.gameObject.activeSelf);
    }

    [Fact]
    public void BoardReceivePopupLayoutsSureAndCounters()
    {
        Login();
        var ctrl = GameCtrl.GetInstance();
        var popup = Scene.Get<ReceiveCompleteUI>("Canvas/ReceiveCompleteUI");
        // Each case gives gold, red, and the expected y of the red info block and the gold bullion
        // block, with 0 meaning hidden. With neither amount the popup stays closed, with one
        // amount the shown block sits at −265, and with both they sit at −195 and −343.
        foreach (var (gold, red, info, bullion) in new[] { ("0", "300", -265, 0), ("100", "0", 0, -265), ("0", "0", 0, 0), ("100", "300", -195, -343) })
        {
            ctrl.OpenReceiveUI(gold, red);
            Assert.Equal(info != 0 || bullion != 0, popup.gameObject.activeSelf);
            if (!popup.gameObject.activeSelf) continue;
            Assert.Equal(info != 0, popup.objReceiveInfo.activeSelf);
            Assert.Equal(bullion != 0, popup.goldBullionObj.activeSelf);
            if (info != 0) Assert.Equal(info, popup.objReceiveInfo.GetComponent<RectTransform>().anchoredPosition.y);
            if (bullion != 0) Assert.Equal(bullion, popup.goldBullionObj.GetComponent<RectTransform>().anchoredPosition.y);
        }
        Scene.Wait(1);
        // The sure tap applies the last amounts, 100 gold and 300 red, by posting ad/packet and
        // ad/fpacket; the totals then come from the server, hence Until.
        Scene.Run("click Canvas/ReceiveCompleteUI/sureBtn");
        Assert.False(popup.gameObject.activeSelf);
        Assert.True(Scene.Logged("url: ad/packet, data: {\"packet\":100}") && Scene.Logged("url: ad/fpacket, data: {\"packet\":300}"));
        var data = Gm.GetGameData().data;
        Until(() => (data.total_packet, data.fake_packet) == (100, 300));
        Scene.Wait(2.1f);
        Assert.Equal("100", Main.goldMoneyText.text);
        lock (Scene.Log) Scene.Log.Clear();
        // The third argument true adds to the totals on the spot without either post: 100+50 and
        // 300+200.
        ctrl.OpenReceiveUI("50", "200", true);
        Scene.Wait(1);
        Scene.Run("click Canvas/ReceiveCompleteUI/sureBtn");
        Assert.Equal((150, 500), (data.total_packet, data.fake_packet));
        Assert.False(Scene.Logged("ad/packet") || Scene.Logged("ad/fpacket"));
        Scene.Wait(1.5f);
        // The gold counter counts up over time, lying between 101 and 149 at 1.5 s and reaching
        // 150 by 2.5 s. The 500 red shows as 0.05元.
        Assert.InRange(int.Parse(Gm.goldMoneyText.text), 101, 149);
        Scene.Wait(1);
        Assert.Equal("150", Gm.goldMoneyText.text);
        Assert.Equal("0.05元", Main.redMoneyText.text);
    }
}
