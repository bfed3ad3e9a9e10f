/*
 * Loads and shows a native feed ad through the AnyThink SDK and reports its events. LoadFlowAd
 * reads the placement id from MySentManager, installs a fresh ATNativeCallbackListener and
 * requests an ad. ShowFlowAd renders a ready ad into a view laid out from the screen size, or
 * starts a load when none is ready. AdvPlaIsRead and DestroyFlowAd reuse the stored placement id
 * and view, so they act on whatever the latest load and show set. The listener forwards
 * impressions and clicks to analytics, to the ad-event request and to revenue reporting.
 */
using System.Collections.Generic;
using UnityEngine;
using AnyThinkAds.Api;
public class FlowAd : AdLoaderBase, IPlatfromFeed
{

    /// <summary>
    /// Assigned only in LoadFlowAd; AdvPlaIsRead and DestroyFlowAd read it, and it is unset before
    /// the first load.
    /// </summary>
    private string mPlacementId_FlowAd_all;

    private ATNativeCallbackListener callbackListener;

    /// <summary>
    /// Created in ShowFlowAd and handed to cleanAdView by DestroyFlowAd; it is unset if no ad has
    /// been shown.
    /// </summary>
    private ATNativeAdView anyThinkNativeAdView;


    /**
         * 信息流是否就绪
         */
    public bool AdvPlaIsRead()
    {
        return ATNativeAd.Instance.hasAdReady(mPlacementId_FlowAd_all);
    }

    /**
         * 销毁信息流
         */
    public void DestroyFlowAd()
    {
        Debug.Log("Developer cleanView native....");
        ATNativeAd.Instance.cleanAdView(mPlacementId_FlowAd_all, anyThinkNativeAdView);
        EventBus.GetInstance().Emit("--kwad-close--");
    }

    /**
         * 获取信息流类型（头条，快手，toupon）
         */
    public EnumClass.AdPlatfrom GetAdPlatfrom()
    {
        return EnumClass.AdPlatfrom.topon;
    }

    /**
         * 加载信息流
         */
    public void LoadFlowAd()
    {
        Debug.Log("AD111加载信息流");
        // Skips the request when an ad is already cached for the stored placement.
        if (AdvPlaIsRead())
        {
            return;
        }
        //load FlowAd
        ATNativeAd.Instance.setListener(new ATNativeCallbackListener());

        // Runs after a new listener has been installed on the shared ATNativeAd instance, so each
        // load replaces the previous listener.
        mPlacementId_FlowAd_all = MySentManager.GetInstance().GetFlowId();
        Dictionary<string, object> config = new Dictionary<string, object>();
        // The load asks for full screen width at 140 px tall with AdaptiveHeight on; the shown
        // view gets its own size in ShowFlowAd.
        ATSize adSize = new ATSize(Screen.width, 140);
        config.Add("AdaptiveHeight", "1");
        config.Add(ATNativeAdLoadingExtra.kATNativeAdLoadingExtraNativeAdSizeStruct, adSize);
        ATNativeAd.Instance.loadNativeAd(mPlacementId_FlowAd_all, config);

        TDAAManager.Event_Feed_LoadStartPost();
    }

    /**
         * 展示信息流
         */
    public void ShowFlowAd(int posVirtical = 0)
    {
        if (AdvPlaIsRead())
        {
            //信息流展示


            Debug.Log("信息流的 位置  是  :" + posVirtical);
            Debug.Log("Developer show native....");


            ATNativeConfig adConfig = new ATNativeConfig();
            string backColor = "#ffffff";
            string textColor = "#000000";
            int parentWidth = Screen.width;
            int parentHeight = Screen.height;
            int width = Screen.width;
            int height = 0;
            int textSize = 20;
            int parentX = parentWidth - width;
            int parentY = 0;
            // Both branches make the ad 38% of the screen height, anchored at the bottom. On a
            // 1080x2340 screen the height is 889 and parentY is 1451; with posVirtical 200 the ad
            // moves up by 180, to 1271.
            if (posVirtical != 0)
            {
                height = (int)(Screen.height * 0.38f);
                parentY = parentHeight - height - posVirtical + 20;
            }
            else
            {
                height = (int)(Screen.height * 0.38f);
                parentY = parentHeight - height;
            }

            adConfig.parentProperty = new ATNativeItemProperty(parentX, parentY, width, height, backColor, textColor, textSize);

            //logo
            int adLogoParentX = 0;
            int adLogoParentY = 0;
            // Child positions are relative to the ad view; the logo takes the top-left corner, a
            // tenth of the screen width by a tenth of the ad height.
            int adLogoWidth = Screen.width / 10;
            int adLogoHeight = height / 10;
            int adLogoTextSize = 20;
            adConfig.adLogoProperty = new ATNativeItemProperty(adLogoParentX, adLogoParentY, adLogoWidth, adLogoHeight, backColor, textColor, adLogoTextSize);

            //bt
            int btParentX = 0;
            // The call-to-action button fills the bottom quarter: with height 889 it starts at 666
            // and is 222 tall.
            int btParentY = (int)(height / 1.3333334f);
            int btWidth = width;
            int btHeight = height / 4;
            int btTextSize = 20;
            adConfig.ctaButtonProperty = new ATNativeItemProperty(btParentX, btParentY, btWidth, btHeight, "#ff21bcab", "#ffffff", btTextSize);


            //desc（title）
            int descParentX = width / 5;
            int descParentY = height / 2;
            int descWidth = (int)(width / 1.2857143f);
            int descHeight = (int)(height / 4.285714f);
            int descTextSize = 15;
            adConfig.descProperty = new ATNativeItemProperty(descParentX, descParentY, descWidth, descHeight, backColor, "#777777", descTextSize);

            //main image
            int mainImageParentX = width / 5;
            int mainImageParentY = 0;
            int mainImageWidth = (int)(width / 1.2857143f);
            int mainImageHeight = (int)(height / 2.0689654f);
            int mainImageTextSize = 20;
            adConfig.mainImageProperty = new ATNativeItemProperty(mainImageParentX, mainImageParentY, mainImageWidth, mainImageHeight, backColor, textColor, mainImageTextSize);

            //ic
            int icParentX = 0;
            // The icon and the title sit in the left fifth, starting at height/6 and height/3,
            // each a quarter of the height tall.
            int icParentY = height / 6;
            int icWidth = width / 5;
            int icHeight = height / 4;
            int icTextSize = 20;
            adConfig.appIconProperty = new ATNativeItemProperty(icParentX, icParentY, icWidth, icHeight, backColor, textColor, icTextSize);

            //title
            int titleParentX = 0;
            int titleParentY = height / 3;
            int titleWidth = width / 5;
            int titleHeight = height / 4;
            int titleTextSize = 17;
            adConfig.titleProperty = new ATNativeItemProperty(titleParentX, titleParentY, titleWidth, titleHeight, backColor, textColor, titleTextSize);

            //dislike
            int disLikeX = Screen.width - 75;
            int disLikeY = 0;
            int disLikeW = 75;
            int disLikeH = 75;
            adConfig.dislikeButtonProperty = new ATNativeItemProperty(disLikeX, disLikeY, disLikeW, disLikeH, "#00000000", textColor, titleTextSize, true);


            anyThinkNativeAdView = new ATNativeAdView(adConfig);



            Dictionary<string, string> localSetting = new Dictionary<string, string>();
            localSetting.Add("AdaptiveHeight", "1");
            localSetting.Add("Position", "Bottom");

            {
                Debug.Log("Developer renderAdToScene--->");

                ATNativeAd.Instance.renderAdToScene(mPlacementId_FlowAd_all, anyThinkNativeAdView);

            }
        }
        else
        {
            // Only starts a load: onAdLoaded just logs and reports, so ShowFlowAd has to be called
            // again to display the ad.
            LoadFlowAd();
        }
    }
}

/// <summary>
/// Receives native ad events from the SDK; the load-source and bidding handlers are empty and only
/// complete ATNativeAdListener.
/// </summary>
class ATNativeCallbackListener : ATNativeAdListener
{

    public void onAdLoaded(string placementId)
    {
        Debug.Log("Topon--------信息流加载成功------:" + placementId);

        TDAAManager.Event_Feed_LoadEndPost();
    }


    public void onAdLoadFail(string placementId, string code, string message)
    {
        Debug.Log("Topon--------信息流加载失败------:" + placementId + "--code:" + code + "--msg:" + message);
    }


    public void onAdImpressed(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Topon--------信息流展示成功------:" + placementId);

        // A new trace id is stored on each impression, before the reports below.
        ADManager.GetInstance().SetFlowTraceUUID(Constant.GetTransId());
        // Emits an extra event when the serving network's id equals the kwad value of AdPlatfrom.
        if (callbackInfo.network_firm_id == (int)EnumClass.AdPlatfrom.kwad)
        {
            EventBus.GetInstance().Emit("--kwad-flow--");
        }

        TDAAManager.Event_Feed_ShowPost();

        // An impression also emits --ad-close-- tagged NATIVE to EventBus listeners.
        JSONObject data = new JSONObject();
        data.AddField("adType", EnumClass.AdType.NATIVE.ToString());
        EventBus.GetInstance().Emit("--ad-close--", data);

        //曝光事件
        RequestUtils.JsonAdEvent("ad/adevent", 6, "view", callbackInfo);
        //收益上报
        MySentManager.GetInstance().SNCCShow(callbackInfo.network_placement_id, callbackInfo.network_firm_id, callbackInfo.adsource_price);
        // The price and the network and unit ids all come from callbackInfo; both revenue calls
        // use the same price.
        MySentManager.GetInstance().SNCCTopOnShow(callbackInfo.network_firm_id, EnumClass.AdType.NATIVE.ToString(),
            callbackInfo.adunit_id, callbackInfo.network_placement_id, callbackInfo.adsource_price);


    }


    public void onAdClicked(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Topon--------信息流被点击------:" + placementId);

        // A click is reported to analytics, then through the ad-event request with the same type
        // code 6 as views, then as a click.
        TDAAManager.Event_Feed_OnCliock();

        //点击事件
        RequestUtils.JsonAdEvent("ad/adevent", 6, "click", callbackInfo);
        //点击上报
        MySentManager.GetInstance().SNCCClick(callbackInfo.network_placement_id, callbackInfo.network_firm_id);
    }


    public void onAdVideoStart(string placementId)
    {
        Debug.Log("Topon--------信息流开始播放------:" + placementId);
    }


    public void onAdVideoEnd(string placementId)
    {
        Debug.Log("Topon--------信息流播放结束------:" + placementId);
    }


    public void onAdVideoProgress(string placementId, int progress)
    {
        Debug.Log("Developer onAdVideoProgress------:" + placementId);
    }


    public void onAdCloseButtonClicked(string placementId, ATCallbackInfo callbackInfo)
    {
        Debug.Log("Topon--------信息流关闭按钮被点击------:" + placementId);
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
