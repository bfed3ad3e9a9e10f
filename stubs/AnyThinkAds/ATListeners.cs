// Stand-in for the AnyThink (TopOn) ad SDK's listener interfaces: the methods the scripts' listeners implement.
using AnyThinkAds.Api;

namespace AnyThinkAds.Api
{
    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message);
        void startLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failToLoadADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
        void startBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failBiddingADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
    }

    public interface ATNativeAdListener
    {
        void onAdLoaded(string placementId);
        void onAdLoadFail(string placementId, string code, string message);
        void onAdImpressed(string placementId, ATCallbackInfo callbackInfo);
        void onAdClicked(string placementId, ATCallbackInfo callbackInfo);
        void onAdVideoStart(string placementId);
        void onAdVideoEnd(string placementId);
        void onAdVideoProgress(string placementId, int progress);
        void onAdCloseButtonClicked(string placementId, ATCallbackInfo callbackInfo);
        void startLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failToLoadADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
        void startBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failBiddingADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string placementId);
        void onAdLoadFail(string placementId, string code, string message);
        void onAdImpress(string placementId, ATCallbackInfo callbackInfo);
        void onAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo);
        void onAdAutoRefreshFail(string placementId, string code, string message);
        void onAdClose(string placementId);
        void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo);
        void startLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failToLoadADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
        void startBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failBiddingADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
    }

    /// <summary>No script implements or calls its methods here.</summary>
    public interface ATDownloadAdListener
    {
    }
}

namespace AnyThinkAds.Common
{
    public interface IATDownloadClient
    {
        void setListener(ATDownloadAdListener listener);
    }
}
