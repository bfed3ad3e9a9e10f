using System.Collections.Generic;
using BaiduInformation;
using UnityEngine;

/// <summary>
/// 百度资讯 (news feed) over BaiduInformationManager: preloads the feed, hands the player's data
/// model to the app and opens the feed.
/// </summary>
public static class InformationManager
{
    /// <summary>资讯广告位id (placeholder, as ADManager's app ids)</summary>
    public const string InformationSlotId = "YOUR_BAIDU_INFORMATION_ID";

    /// <summary>资讯提示次数; made when the server config arrives.</summary>
    public static InformationTooltipNumModel tooltipNumModel;

    /// <summary>每日可领次数: bdConfig.rwardMax (0 before the server config arrives).</summary>
    public static int rwardMax
    {
        get
        {
            GameData.OtherConfig config = BdConfig();
            return config != null ? config.rwardMax : 0;
        }
    }

    /// <summary>预加载资讯 with the current activity.</summary>
    public static void LoadInformation()
    {
        BaiduInformationManager.Load(CoerceUpdate.GetActivity(), InformationSlotId);
    }

    /// <summary>打开资讯: passes the data model, then opens the feed with the back-to-game listener.</summary>
    public static void OpenInformation()
    {
        BaiduInformationManager.InitDataModelConfig(BuildDataModel());
        BaiduInformationManager.Open(CoerceUpdate.GetActivity(), InformationSlotId, new InformationListener());
    }

    /// <summary>token, 注册天数 and the bdConfig reward tables; the super-reward tables are the old-user ones for an old user when the server sends them.</summary>
    private static BaiduInformationDataModel BuildDataModel()
    {
        GameData gameData = GameManager.GetInstance().GetGameData();
        GameData.OtherConfig config = gameData.bdConfig;
        var model = new BaiduInformationDataModel();
        model.token = GameManager.GetInstance().token;
        model.registerDays = gameData.data.create_days;
        MySentManager sent = MySentManager.GetInstance();
        if (sent != null)
        {
            model.mInterstitialId = sent.GetInterId();
            model.matNativesId = sent.GetFlowId();
            model.mBannerlId = sent.GetBannerId();
        }
        if (config != null)
        {
            model.rwardMax = config.rwardMax;
            model.basicReward = ToArray(config.basicReward);
            model.basicRewardCoefficient = ToArray(config.basicRewardCoefficient);
            model.interstitialRewardCoefficient = ToArray(config.interstitialRewardCoefficient);
            bool useOld = !Constant.IsNewUser() && config.oldgetSuperRewardIndex != null && config.oldgetSuperRewardIndex.Count > 0;
            model.getSuperRewardIndex = ToArray(useOld ? config.oldgetSuperRewardIndex : config.getSuperRewardIndex);
            model.getSuperRewardIndexCorrespondenceReward = ToArray(useOld ? config.oldgetSuperRewardIndexCorrespondenceReward : config.getSuperRewardIndexCorrespondenceReward);
        }
        else
        {
            Debug.Log("OpenInformation: no bdConfig yet, the feed gets the default model");
            model.basicReward = new int[0];
            model.basicRewardCoefficient = new double[0];
            model.interstitialRewardCoefficient = new double[0];
            model.getSuperRewardIndex = new int[0];
            model.getSuperRewardIndexCorrespondenceReward = new int[0];
        }
        return model;
    }

    private static GameData.OtherConfig BdConfig()
    {
        GameManager gm = GameManager.GetInstance();
        return gm == null || gm.GetGameData() == null ? null : gm.GetGameData().bdConfig;
    }

    private static T[] ToArray<T>(List<T> list)
    {
        return list != null ? list.ToArray() : new T[0];
    }

    /// <summary>资讯提示次数 model (no members are read).</summary>
    public class InformationTooltipNumModel
    {
    }

    /// <summary>资讯页回调: 提现 opens the cash-out screen, 返回 refreshes the news count.</summary>
    private class InformationListener : IBaiduCallUnityListener
    {
        public override void openWithdraw()
        {
            GameCtrl.GetInstance().OpenWithdrawUI();
        }

        public override void goHome()
        {
            EventBus.GetInstance().Emit("--refresh-small-video-surplus--");
        }
    }
}
