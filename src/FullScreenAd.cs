/*
 * Loads and shows a full-screen interstitial through the AnyThink interstitial API, with
 * FullVideoCallBack reporting its events. LoadFullScreenAd takes the placement id from
 * MySentManager and records a new trace id before it requests. ShowFullScreenAd shows a ready ad
 * or falls back to a load. Closing the ad emits --ad-close-- tagged FULL_SCREEN_VIDEO.
 */
using System.Collections.Generic;
using UnityEngine;
using AnyThinkAds.Api;
public class FullScreenAd : AdLoaderBase, IPlatfromFeed
{
    /// <summary>
    /// Assigned in LoadFullScreenAd and read by AdvPlaIsRead and ShowFullScreenAd.
    /// </summary>
    private string mPlacementId_FullScreenAd_all;
    private FullVideoCallBack callback;
    public bool AdvPlaIsRead()
    {
        return ATInterstitialAd.Instance.hasInterstitialAdReady(mPlacementId_FullScreenAd_all);
    }

    public EnumClass.AdPlatfrom GetAdPlatfrom()
    {
        return EnumClass.AdPlatfrom.topon;
    }

    public void LoadFullScreenAd()
    {
        if (AdvPlaIsRead())
        {
            return;
        }
        //load FullScreenAd
        ATInterstitialAd.Instance.setListener(new FullVideoCallBack());

        mPlacementId_FullScreenAd_all = MySentManager.GetInstance().GetFullVideoId();

        Dictionary<string, object> config = new Dictionary<string, object>();
        config.Add("UseRewardedVideoAsInterstitial", "0");
        // The trace id is set when loading here, whereas the feed ad sets its id on impression.
        ADManager.GetInstance().SetFullTraceUUID(Constant.GetTransId());
        ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId_FullScreenAd_all, config);

        TDAAManager.Event_FullScene_LoadStartPost();
    }

    public void ShowFullScreenAd()
    {
        if (AdvPlaIsRead())
        {
            Debug.Log("显示插屏,预加载插屏");
            // Reinstalls FullVideoCallBack on the shared ATInterstitialAd instance, so this ad's
            // show and close events reach it rather than InterAd's listener.
            ATInterstitialAd.Instance.setListener(new FullVideoCallBack());
            ATInterstitialAd.Instance.showInterstitialAd(mPlacementId_FullScreenAd_all);
        }
        else
        {
            Debug.Log("没有插屏，加载插屏");
            // Only starts a load; onInterstitialAdLoad just reports, so the ad is not shown
            // automatically.
            LoadFullScreenAd();
        }
    }
}

/// <summary>
/// Handles interstitial events; the empty source and bidding handlers only complete
/// ATInterstitialAdListener.
/// </summary>
class FullVideoCallBack : ATInterstitialAdListener
{

    public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onFullVideoAdClick :" + placementId);

        // A click is reported to analytics, then through the ad-event request with type code 5,
        // then as a click.
        TDAAManager.Event_Interstitial_OnCliockPost();
        //点击事件
        RequestUtils.JsonAdEvent("ad/adevent", 5, "click", callbackInfo);
        //点击上报
        MySentManager.GetInstance().SNCCClick(callbackInfo.network_placement_id, callbackInfo.network_firm_id);
    }

    public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onFullVideoAdClose :" + placementId);

        JSONObject data = new JSONObject();
        data.AddField("adType", EnumClass.AdType.FULL_SCREEN_VIDEO.ToString());
        // is_complete is true on every close, since no playback state is checked.
        data.AddField("is_complete", true);
        EventBus.GetInstance().Emit("--ad-close--", data);
    }


    public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onFullVideoAdEndPlayingVideo :" + placementId);
    }

    public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
    {
        Debug.Log("Developer callback onFullVideoAdFailedToPlayVideo :" + placementId + "--code:" + code + "--msg:" + message);
    }

    public void onInterstitialAdLoad(string placementId)
    {
        Debug.Log("Developer callback onFullVideoAdLoad :" + placementId);
        TDAAManager.Event_FullScene_LoadEndPost();
    }

    public void onInterstitialAdLoadFail(string placementId, string code, string message)
    {
        Debug.Log("Developer callback onFullVideoAdLoadFail :" + placementId + "--code:" + code + "--msg:" + message);
    }


    public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
    {

        Debug.Log("Developer callback onFullVideoAdShow :" + placementId);

        Debug.Log("广告展示成功：当前广告平台：" + callbackInfo.sub_channel + "当前ecpm：" + callbackInfo.adsource_price);
        TDAAManager.Event_FullScene_ShowPost();
        //曝光事件
        RequestUtils.JsonAdEvent("ad/adevent", 5, "view", callbackInfo);
        //收益上报
        MySentManager.GetInstance().SNCCShow(callbackInfo.network_placement_id, callbackInfo.network_firm_id, callbackInfo.adsource_price);
        // Both revenue calls take the network price from callbackInfo, and this one is tagged
        // FULL_SCREEN_VIDEO.
        MySentManager.GetInstance().SNCCTopOnShow(callbackInfo.network_firm_id, EnumClass.AdType.FULL_SCREEN_VIDEO.ToString(),
            callbackInfo.adunit_id, callbackInfo.network_placement_id, callbackInfo.adsource_price);
    }


    public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onFullVideoAdStartPlayingVideo :" + placementId);
    }


    public void onInterstitialAdFailedToShow(string placementId)
    {
        Debug.Log("Developer callback onFullVideoAdFailedToShow :" + placementId);
    }

    public void startLoadingADSource(string placementId, ATCallbackInfo callbackInfo)
    {
    }

    public void finishLoadingADSource(string placementId, ATCallbackInfo callbackInfo)
    {
    }

    public void failToLoadADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message)
    {
    }

    public void startBiddingADSource(string placementId, ATCallbackInfo callbackInfo)
    {
    }

    public void finishBiddingADSource(string placementId, ATCallbackInfo callbackInfo)
    {
    }

    public void failBiddingADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message)
    {
    }
}
