/*
 * Receives TopOn banner events and passes them on to logging and reporting. Clicks and impressions
 * are the events reported. Each goes to TDAAManager, to the "ad/adevent" request with type 2, and
 * to MySentManager with the network placement and firm ids. Impressions also send the price and
 * first set a new banner trace id. A finished load posts the load-end event; the other callbacks
 * only log or do nothing.
 */
using AnyThinkAds.Api;
using UnityEngine;

internal class BannerCallback : ATBannerAdListener
{
	public void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo)
	{
		Debug.Log("Developer callback onAdAutoRefresh :" + placementId);
	}

	public void onAdAutoRefreshFail(string placementId, string code, string message)
	{
		Debug.Log("Developer callback onAdAutoRefreshFail : " + placementId + "--code:" + code + "--msg:" + message);
	}

	public void onAdClick(string placementId, ATCallbackInfo callbackInfo)
	{
		Debug.Log("Developer callback onAdClick :" + placementId);
		TDAAManager.Event_Bannerad_OnCliock();
		RequestUtils.JsonAdEvent("ad/adevent", 2, "click", callbackInfo);
		MySentManager.GetInstance().SNCCClick(callbackInfo.network_placement_id, callbackInfo.network_firm_id);
	}

	public void onAdClose(string placementId)
	{
		Debug.Log("Developer callback onAdClose :" + placementId);
	}

	public void onAdImpress(string placementId, ATCallbackInfo callbackInfo)
	{
		Debug.Log("Developer callback onAdImpress :" + placementId);
		// A fresh banner trace id is set before any impression report is sent.
		ADManager.GetInstance().SetBannerTraceUUID(Constant.GetTransId());
		TDAAManager.Event_Bannerad_ShowPost();
		RequestUtils.JsonAdEvent("ad/adevent", 2, "view", callbackInfo);
		// The price goes out twice: once with the placement and firm ids, and once with the banner
		// type and ad unit id.
		MySentManager.GetInstance().SNCCShow(callbackInfo.network_placement_id, callbackInfo.network_firm_id, callbackInfo.adsource_price);
		MySentManager.GetInstance().SNCCTopOnShow(callbackInfo.network_firm_id, EnumClass.AdType.BANNER.ToString(), callbackInfo.adunit_id, callbackInfo.network_placement_id, callbackInfo.adsource_price);
	}

	public void onAdLoad(string placementId)
	{
		Debug.Log("Developer callback onAdLoad :" + placementId);
		TDAAManager.Event_Bannerad_LoadEndPost();
	}

	public void onAdLoadFail(string placementId, string code, string message)
	{
		Debug.Log("Developer callback onAdLoadFail : : " + placementId + "--code:" + code + "--msg:" + message);
	}

	public void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo)
	{
		Debug.Log("Developer callback onAdCloseButtonTapped :" + placementId);
	}

	/// <summary>
	/// Per-source loading and bidding events are accepted but ignored.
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
