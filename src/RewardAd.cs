/*
 * Loads and shows TopOn rewarded video for the game. Each load reads the placement id from
 * MySentManager and stores it in ADManager with a fresh trace id. It then asks ATRewardedVideo to
 * load with the local parameters from the eCPM group. showRewardAd plays a ready ad; otherwise it
 * shows a toast, starts a load and calls cbFail. The nested listener feeds back load success, the
 * real eCPM seen at play start, reports for views and clicks, and the close payload that EventBus
 * carries to AdController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AnyThinkAds.Api;
/// <summary>
/// TopOn rewarded video; each load carries the eCPM group of RewardEcpmGroup, e.g. {"level1": "300"}.
/// </summary>
public class RewardAd : AdLoaderBase, IPlatfromFeed
{
    /// <summary>
    /// Null until the first loadRewardAd that gets past its ready check, so readiness and status
    /// queries before then are made with a null id.
    /// </summary>
    private string mPlacementId_RewardAd_all;

    /// <summary>
    /// The same group object is handed to updateRequestNum and getLocalParams on every load.
    /// </summary>
    private RewardEcpmGroup ecpmGroup = new RewardEcpmGroup();

    /**
         * 激励视频是否就绪
         */
    public bool AdvPlaIsRead()
    {
        return ATRewardedVideo.Instance.hasAdReady(mPlacementId_RewardAd_all);
    }

    public EnumClass.AdPlatfrom GetAdPlatfrom()
    {
        return EnumClass.AdPlatfrom.topon;
    }

    /**
         * 就绪广告的信息（价格等），没有就绪返回null
         */
    public ATCallbackInfo checkAdStatus()
    {
        JSONObject status = new JSONObject(ATRewardedVideo.Instance.checkAdStatus(mPlacementId_RewardAd_all));
        // Returns null unless isReady's text equals "true" and adInfo is present. For example,
        // {"isLoading":true,"isReady":false,"adInfo":{}} gives null, while isReady true gives an
        // ATCallbackInfo parsed from the adInfo text.
        if (status == null || !status.HasField("isReady") || status["isReady"].ToString() != "true" || !status.HasField("adInfo"))
        {
            return null;
        }
        return new ATCallbackInfo(status["adInfo"].ToString());
    }

    /**
         * 加载激励视频
         */
    public void loadRewardAd()
    {
        Debug.Log("AD111加载激励视频");
        // Skips a reload while an ad is cached.
        if (AdvPlaIsRead())
        {
            return;
        }
        // A new listener bound to this instance is set on every load that is not skipped.
        ATRewardedVideo.Instance.setListener(new RewardVideoCallBack(this));

        // The ready check above still uses the previous id, so a new id from MySentManager only
        // takes effect once no ad is cached under the old one.
        mPlacementId_RewardAd_all = MySentManager.GetInstance().GetRewardId();
        // ADVideo sends slot_id + reward_trace_uuid as the reward's trace id.
        ADManager.GetInstance().SetSoltId(mPlacementId_RewardAd_all);
        // The trace id changes per real load, not per show; a skipped load keeps the one set when
        // the cached ad was requested.
        ADManager.GetInstance().SetRewardTraceUUID(Constant.GetTransId());

        //流量分组
        updateRequestNum(ecpmGroup);
        Dictionary<string, string> config = getLocalParams(ecpmGroup);
        ATRewardedVideo.Instance.loadVideoAd(mPlacementId_RewardAd_all, config);

        // Posted only when a load is actually requested; the early return above posts nothing.
        TDAAManager.Event_Reward_LoadStartPost();
    }

    /**
         * 展示激励视频；结果由"--ad-close--"经AdController回调
         */
    public void showRewardAd(Action<JSONObject> cbComplete, Action cbFail)
    {
        if (AdvPlaIsRead())
        {
            Debug.Log("显示激励视频 " + mPlacementId_RewardAd_all);
            ATRewardedVideo.Instance.showAd(mPlacementId_RewardAd_all);
        }
        else
        {
            Debug.Log("没有激励视频，加载激励视频");
            // cbFail runs at once, before the load started on the next line can finish; cbComplete
            // is never called from this method.
            GameCtrl.GetInstance().OpenToastUI("视频还没准备好，请稍后再试");
            loadRewardAd();
            cbFail?.Invoke();
        }
    }

    /// <summary>
    /// Keeps the RewardAd that created it so SDK callbacks can update its load state and start the
    /// next load.
    /// </summary>
    class RewardVideoCallBack : ATRewardedVideoListener
    {
        private RewardAd rewardAd;

        public RewardVideoCallBack(RewardAd rewardAd)
        {
            this.rewardAd = rewardAd;
        }

        public void onRewardedVideoAdLoaded(string placementId)
        {
            Debug.Log("Developer callback onRewardedVideoAdLoaded :" + placementId);
            // A successful load is reported to the base class together with the load-end analytics
            // event.
            rewardAd.setLoadSuccess(true);
            TDAAManager.Event_Reward_LoadEndPost();
        }

        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log("Developer callback onRewardedVideoAdLoadFail :" + placementId + "--code:" + code + "--msg:" + message);
            // 下次加载降一组
            rewardAd.setLoadSuccess(false);
            TDAAManager.Event_Reward_LoadErrorPost();
        }

        public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onRewardedVideoAdPlayStart :" + placementId);
            Debug.Log("广告展示成功：当前广告平台：" + callbackInfo.sub_channel + "当前ecpm：" + callbackInfo.adsource_price);
            // 下次加载按真实ecpm升组
            rewardAd.setLastRealEcpm(callbackInfo.adsource_price);
            TDAAManager.Event_Reward_ShowPost();
            //曝光事件
            RequestUtils.JsonAdEvent("ad/adevent", 1, "view", callbackInfo);
            //收益上报
            MySentManager.GetInstance().SNCCShow(callbackInfo.network_placement_id, callbackInfo.network_firm_id, callbackInfo.adsource_price);
            MySentManager.GetInstance().SNCCTopOnShow(callbackInfo.network_firm_id, EnumClass.AdType.REWARD_VIDEO.ToString(),
                callbackInfo.adunit_id, callbackInfo.network_placement_id, callbackInfo.adsource_price);
        }

        public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onRewardedVideoAdPlayEnd :" + placementId);
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            Debug.Log("Developer callback onRewardedVideoAdPlayFail :" + placementId + "--code:" + code + "--msg:" + message);
            // A play failure posts the load-error event and emits no close payload, and no reload
            // is started here.
            TDAAManager.Event_Reward_LoadErrorPost();
        }

        public void onReward(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onReward :" + placementId);
            // Only analytics here; whether the reward counts is decided by isReward at the close.
            TDAAManager.Event_Reward_PlayCompletePost();
        }

        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onRewardedVideoAdPlayClosed :" + placementId + " isReward:" + isReward);

            JSONObject data = new JSONObject();
            data.AddField("adType", EnumClass.AdType.REWARD_VIDEO.ToString());
            data.AddField("is_complete", isReward);
            // The price is cast to float, and the firm id is mapped to a platform name by
            // AdController.
            data.AddField("ecpm", (float)callbackInfo.adsource_price);
            data.AddField("sub_ad_platform", AdController.GetInstance().GetAdPlatfrom(callbackInfo.network_firm_id).ToString());
            // AdController routes it to the success or fail callback of ShowRewardAd.
            EventBus.GetInstance().Emit("--ad-close--", data);
            // 看完的视频由ADVideo重新加载, 没看完的在这里加载下一个
            if (!isReward) rewardAd.loadRewardAd();
        }

        public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onRewardedVideoAdPlayClicked :" + placementId);
            TDAAManager.Event_Reward_OnCliockPost();
            //点击事件
            RequestUtils.JsonAdEvent("ad/adevent", 1, "click", callbackInfo);
            //点击上报
            MySentManager.GetInstance().SNCCClick(callbackInfo.network_placement_id, callbackInfo.network_firm_id);
        }
    }
}

/// <summary>
/// The rewarded video's eCPM groups, from EcpmDataMgr.rewardJson.
/// </summary>
public class RewardEcpmGroup : EcpmGroupBase
{
    /// <summary>
    /// The enum name returned here is the only thing this subclass sets on top of EcpmGroupBase.
    /// </summary>
    protected override string getAdType()
    {
        return EnumClass.AdType.REWARD_VIDEO.ToString();
    }
}
