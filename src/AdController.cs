/*
 * Owns the five ad wrappers as a single instance, sends show requests to them, and turns the
 * shared "--ad-close--" event into caller callbacks and reloads. Each show method stores the
 * caller's callbacks in fields. CloseAd runs from the EventBus with a JSONObject payload and reads
 * adType and is_complete to choose which stored callback to run and which ad to reload. A stored
 * callback is overwritten by the next show call of the same format, so only the latest caller is
 * notified.
 */
using System;
using UnityEngine;

public class AdController
{
	private AdController()
	{
		this.flowAd = new FlowAd();
		this.rewardAd = new RewardAd();
		this.interAd = new InterAd();
		this.fullScreenAd = new FullScreenAd();
		this.bannerAd = new BannerAd();
		EventBus.GetInstance().AddListener("--ad-close--", this.CloseAd);
	}

	private void CloseAd(object obj)
	{
		JSONObject closeInfo = (JSONObject)obj;
		if (!closeInfo.HasField("adType"))
		{
			return;
		}
		Debug.Log(closeInfo["adType"]);
		// ToString of a JSON string keeps its quotes, so they are removed before comparing with
		// the type names.
		if (closeInfo["adType"].ToString().Replace("\"", "") == "INTERSTITIAL")
		{
			// The interstitial callback runs only when is_complete reads "true". The interstitial
			// is reloaded on every close either way.
			if (this.interCallBack != null && closeInfo["is_complete"].ToString().Replace("\"", "") == "true")
			{
				this.interCallBack();
			}
			this.interAd.LoadInterAd();
		}
		// On a full-screen close nothing happens, not even a reload, unless a callback was
		// registered through ShowFullScreenAd.
		if (closeInfo["adType"].ToString().Replace("\"", "") == "FULL_SCREEN_VIDEO" && this.fullScreenCallBack != null)
		{
			this.fullScreenCallBack(closeInfo);
			this.fullScreenAd.LoadFullScreenAd();
		}
		if (closeInfo["adType"].ToString().Replace("\"", "") == "REWARD_VIDEO")
		{
			// A missing or false is_complete, or a missing success callback, falls through to the
			// fail callback.
			if (closeInfo.HasField("is_complete") && (bool)closeInfo["is_complete"] && this.rewardSuccessCallBack != null)
			{
				this.rewardSuccessCallBack(closeInfo);
			}
			else if (this.rewardFailCallBack != null)
			{
				this.rewardFailCallBack();
			}
		}
		// The native flow ad is reloaded only when no flow ad is already ready.
		if (closeInfo["adType"].ToString().Replace("\"", "") == "NATIVE" && !this.flowAd.AdvPlaIsRead())
		{
			this.flowAd.LoadFlowAd();
		}
	}

	public static AdController GetInstance()
	{
		if (AdController.instance == null)
		{
			AdController.instance = new AdController();
		}
		return AdController.instance;
	}

	public void ShowInterAd(Action cbSuccess = null)
	{
		this.interNum++;
		// With interval N above 0, the ad shows when interNum % (N+1) == 1. For N = 2 it shows on
		// calls 1, 4, 7 and so on. With N = 0 it shows on every call. The count rises on skipped
		// calls too.
		if (GameManager.GetInstance().GetGameData().config.interInterval == 0)
		{
			this.interAd.ShowInterAd();
		}
		else if (this.interNum % (GameManager.GetInstance().GetGameData().config.interInterval + 1) == 1)
		{
			this.interAd.ShowInterAd();
		}
		// The callback is stored even when the ad was skipped, and it replaces any earlier one.
		this.interCallBack = cbSuccess;
	}

	public void ShowRewardAd(Action<JSONObject> cbComplete = null, Action cbFail = null)
	{
		this.rewardAd.showRewardAd(cbComplete, cbFail);
		this.rewardSuccessCallBack = cbComplete;
		this.rewardFailCallBack = cbFail;
	}

	public void ShowFlowAd(int posVirtical = 0)
	{
		// If a flow ad is ready, it is shown with its close button and a banner at the top.
		// Otherwise a ready banner is shown mid-screen while a flow ad loads. If neither is ready,
		// both are requested and nothing shows now.
		if (this.flowAd.AdvPlaIsRead())
		{
			this.flowAd.ShowFlowAd(posVirtical);
			GameManager.GetInstance().ShowFlowCloseBtn(posVirtical);
			this.bannerAd.showBannerAd(0);
			return;
		}
		if (this.bannerAd.AdvPlaIsRead())
		{
			this.flowAd.LoadFlowAd();
			this.bannerAd.showBannerAd(2);
			return;
		}
		this.flowAd.LoadFlowAd();
		this.bannerAd.loadBannerAd();
	}

	public void CloseFlowAd()
	{
		// removeBannerAd also starts a new banner load.
		this.flowAd.DestroyFlowAd();
		GameManager.GetInstance().HideFlowCloseBtn();
		this.bannerAd.removeBannerAd();
	}

	public void ShowFullScreenAd(Action<JSONObject> cbSuccess = null)
	{
		this.fullScreenCallBack = cbSuccess;
		this.fullScreenAd.ShowFullScreenAd();
	}

	public EnumClass.AdPlatfrom GetAdPlatfrom(int enumIndex)
	{
		// This is a plain cast: any int yields a value, even one that no AdPlatfrom member names.
		return (EnumClass.AdPlatfrom)enumIndex;
	}

	public FlowAd flowAd;

	public FullScreenAd fullScreenAd;

	public RewardAd rewardAd;

	public InterAd interAd;

	public BannerAd bannerAd;

	private Action interCallBack;

	private Action<JSONObject> rewardSuccessCallBack;

	private Action rewardFailCallBack;

	private Action<JSONObject> fullScreenCallBack;

	/// <summary>
	/// Counts ShowInterAd calls for the interval check. It is never reset here.
	/// </summary>
	private int interNum;

	private static AdController instance;
}
