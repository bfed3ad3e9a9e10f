/*
 * Holds the ad setup and one trace id per ad format in a single, lazily created instance.
 * SetAdSetting resets the slot names to XZAdSlot defaults, starts the TopOn SDK, then asks
 * AdController to preload the interstitial, native flow, banner and reward ads. The SDK start and
 * all of these loads are skipped while GameManager reports isApprove. The Set*TraceUUID methods
 * hold the current id for each format, and ad callbacks refresh it on impression; passing the id
 * already held replaces it with a new Constant.GetTransId value instead of keeping it.
 */
using AnyThinkAds.Api;
using UnityEngine;

public class ADManager
{
	/// <summary>
	/// Creates the instance on the first call. No locking is done.
	/// </summary>
	public static ADManager GetInstance()
	{
		if (ADManager.instance == null)
		{
			ADManager.instance = new ADManager();
		}
		return ADManager.instance;
	}

	private void InitSDK()
	{
		// While isApprove is set the SDK is not started at all. The debug log flag is applied only
		// after initSDK.
		if (!GameManager.GetInstance().isApprove)
		{
			ATSDKAPI.initSDK("YOUR_TOPON_APP_ID", "YOUR_TOPON_APP_KEY", new SDKResult());
			if (MySentManager.GetInstance().IsDebug())
			{
				ATSDKAPI.setLogDebug(true);
				return;
			}
			ATSDKAPI.setLogDebug(false);
		}
	}

	public void SetAdSetting()
	{
		this.adSlot = new XZAdSlot();
		// The loads below go through the ad SDK that InitSDK starts, so InitSDK has to run first.
		this.InitSDK();
		if (!GameManager.GetInstance().isApprove)
		{
			// Calling AdController.GetInstance here also builds the controller and registers its
			// close-event listener on first use.
			AdController.GetInstance().interAd.LoadInterAd();
			AdController.GetInstance().flowAd.LoadFlowAd();
			AdController.GetInstance().bannerAd.loadBannerAd();
			AdController.GetInstance().rewardAd.loadRewardAd();
		}
	}

	public void SetRewardTraceUUID(string uuid)
	{
		// Example: if "a" is held and "a" is passed, the stored id becomes a fresh GetTransId
		// value. If "b" is passed, the stored id simply becomes "b".
		if (this.reward_trace_uuid == uuid)
		{
			this.reward_trace_uuid = Constant.GetTransId();
			return;
		}
		this.reward_trace_uuid = uuid;
	}

	public void SetInstlTraceUUID(string uuid)
	{
		if (this.instl_trace_uuid == uuid)
		{
			this.instl_trace_uuid = Constant.GetTransId();
		}
		else
		{
			this.instl_trace_uuid = uuid;
		}
		Debug.Log("AD111 instl_trace_uuid" + this.instl_trace_uuid);
	}

	public void SetBannerTraceUUID(string uuid)
	{
		if (this.banner_trace_uuid == uuid)
		{
			this.banner_trace_uuid = Constant.GetTransId();
		}
		else
		{
			this.banner_trace_uuid = uuid;
		}
		Debug.Log("AD111 banner_trace_uuid" + this.banner_trace_uuid);
	}

	public void SetFullTraceUUID(string uuid)
	{
		if (this.full_trace_uuid == uuid)
		{
			this.full_trace_uuid = Constant.GetTransId();
			return;
		}
		this.full_trace_uuid = uuid;
	}

	public void SetFlowTraceUUID(string uuid)
	{
		if (this.flow_trace_uuid == uuid)
		{
			this.flow_trace_uuid = Constant.GetTransId();
		}
		else
		{
			this.flow_trace_uuid = uuid;
		}
		Debug.Log("AD111 flow_trace_uuid" + this.flow_trace_uuid);
	}

	public void SetSoltId(string id)
	{
		this.slot_id = id;
	}

	public XZAdSlot adSlot;

	public int level;

	public string reward_trace_uuid;

	public string instl_trace_uuid;

	public string full_trace_uuid;

	public string flow_trace_uuid;

	public string banner_trace_uuid;

	public string slot_id;

	public EcpmGroupBean ecpmGroupBean;

	private static ADManager instance;
}
