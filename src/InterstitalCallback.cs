/*
 * Turns the AnyThink SDK's interstitial callbacks into reports and an app event. Show and click
 * each post a TDAAManager analytics event, an ad event of type 4 through RequestUtils, and an SNCC
 * report through MySentManager. A show also first stores a new trace id in ADManager. A close
 * builds a JSON payload and emits it on EventBus as "--ad-close--". A load posts only an analytics
 * event, failures and video progress only log, and the six ad-source callbacks are empty.
 */
using AnyThinkAds.Api;
using UnityEngine;

/// <summary>
/// InterAd's listener, as FullVideoCallBack but for ad type 4; the close always counts as complete.
/// </summary>
class InterstitalCallback : ATInterstitialAdListener
{
    public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onInterstitialAdClick :" + placementId);

        // The order here is analytics first, then the server event, then the SNCC click, which is
        // keyed by the network's placement id and firm id.
        TDAAManager.Event_Interstitial_OnCliockPost();
        //点击事件
        RequestUtils.JsonAdEvent("ad/adevent", 4, "click", callbackInfo);
        //点击上报
        MySentManager.GetInstance().SNCCClick(callbackInfo.network_placement_id, callbackInfo.network_firm_id);
    }

    public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onInterstitialAdClose :" + placementId);

        TDAAManager.Event_Interstitial_ClosePost();
        JSONObject data = new JSONObject();
        // The payload has only adType and is_complete, with no ecpm or sub_ad_platform as the
        // rewarded close has, so any listener that reads those fields finds them absent for
        // interstitials.
        data.AddField("adType", EnumClass.AdType.INTERSTITIAL.ToString());
        data.AddField("is_complete", true);
        // AdController calls the ShowInterAd callback and reloads.
        EventBus.GetInstance().Emit("--ad-close--", data);
    }

    public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onInterstitialAdEndPlayingVideo :" + placementId);
    }

    public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
    {
        Debug.Log("Developer callback onInterstitialAdFailedToPlayVideo :" + placementId + "--code:" + code + "--msg:" + message);
    }

    public void onInterstitialAdLoad(string placementId)
    {
        Debug.Log("Developer callback onInterstitialAdLoad :" + placementId);
        // Only an analytics event is posted here; nothing on this class records that an ad is
        // ready.
        TDAAManager.Event_Interstitial_LoadEndPost();
    }

    public void onInterstitialAdLoadFail(string placementId, string code, string message)
    {
        // A failed load only logs; no retry is started from this listener.
        Debug.Log("Developer callback onInterstitialAdLoadFail :" + placementId + "--code:" + code + "--msg:" + message);
    }

    public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onInterstitialAdShow :" + placementId);

        // A fresh trace id for every impression, before the view is reported.
        ADManager.GetInstance().SetInstlTraceUUID(Constant.GetTransId());
        TDAAManager.Event_Interstitial_ShowPost();
        //曝光事件
        RequestUtils.JsonAdEvent("ad/adevent", 4, "view", callbackInfo);
        //收益上报
        MySentManager.GetInstance().SNCCShow(callbackInfo.network_placement_id, callbackInfo.network_firm_id, callbackInfo.adsource_price);
        // The arguments are the firm id, the ad type name, the ad unit id, the network placement
        // id and the price, in the order SNCCTopOnShow takes them.
        MySentManager.GetInstance().SNCCTopOnShow(callbackInfo.network_firm_id, EnumClass.AdType.INTERSTITIAL.ToString(),
            callbackInfo.adunit_id, callbackInfo.network_placement_id, callbackInfo.adsource_price);
    }

    public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Developer callback onInterstitialAdStartPlayingVideo :" + placementId);
    }

    public void onInterstitialAdFailedToShow(string placementId)
    {
        // No "--ad-close--" is emitted when showing fails, so no close payload reaches EventBus
        // for this show.
        Debug.Log("Developer callback onInterstitialAdFailedToShow :" + placementId);
    }

    /// <summary>
    /// This and the five callbacks below are left empty.
    /// </summary>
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
