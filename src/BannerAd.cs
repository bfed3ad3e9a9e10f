/*
 * Drives a single TopOn banner placement: loads it, reports whether it is ready, shows it at a
 * chosen position and removes it. The placement id is fetched from MySentManager on each load. The
 * AdLoaderBase state is stored under the BANNER type. Asking to show a banner that is not ready
 * starts a load instead, so nothing appears until a later show call.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using UnityEngine;

public class BannerAd : AdLoaderBase, IPlatfromFeed
{
	public bool AdvPlaIsRead()
	{
		JSONObject status = new JSONObject(ATBannerAd.Instance.checkAdStatus(this.mPlacementId_BannerAd_all));
		// Counts as ready only when the status JSON has an isReady field whose text is exactly
		// "true".
		return status != null && status.HasField("isReady") && status["isReady"].ToString() == "true";
	}

	public EnumClass.AdPlatfrom GetAdPlatfrom()
	{
		return EnumClass.AdPlatfrom.topon;
	}

	protected override string getAdType()
	{
		return EnumClass.AdType.BANNER.ToString();
	}

	public void removeBannerAd()
	{
		ATBannerAd.Instance.cleanBannerAd(this.mPlacementId_BannerAd_all);
		// Cleaning is followed at once by a fresh load, so a banner can be ready for the next
		// show.
		this.loadBannerAd();
	}

	public void loadBannerAd()
	{
		Debug.Log("AD111加载banner");
		ATBannerAd.Instance.setListener(new BannerCallback());
		this.mPlacementId_BannerAd_all = MySentManager.GetInstance().GetBannerId();
		// Requests a banner as wide as the screen and 150 high, passing adaptive width and the
		// current orientation as load extras.
		ATSize atsize = new ATSize(Screen.width, 150, true);
		Dictionary<string, object> value = new Dictionary<string, object>
		{
			{
				ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSizeStruct,
				atsize
			},
			{
				ATBannerAdLoadingExtra.kATBannerAdLoadingExtraInlineAdaptiveWidth,
				atsize.width
			},
			{
				ATBannerAdLoadingExtra.kATBannerAdLoadingExtraInlineAdaptiveOrientation,
				ATBannerAdLoadingExtra.kATBannerAdLoadingExtraInlineAdaptiveOrientationCurrent
			}
		};
		ATBannerAd.Instance.loadBannerAd(this.mPlacementId_BannerAd_all, value);
		// Pairs with the load-end event posted from BannerCallback.onAdLoad.
		TDAAManager.Event_Bannerad_LoadStartPost();
	}

	public void showBannerAd(int index)
	{
		Debug.Log("showBannerAd  " + index);
		if (this.AdvPlaIsRead())
		{
			// Index 0 shows the banner at the top and 1 at the bottom. Index 2 shows a full-width
			// strip, 150 high, starting at mid-screen. Any other index shows nothing.
			if (index == 0)
			{
				ATBannerAd.Instance.showBannerAd(this.mPlacementId_BannerAd_all, ATBannerAdLoadingExtra.kATBannerAdShowingPisitionTop);
				return;
			}
			if (index == 1)
			{
				ATBannerAd.Instance.showBannerAd(this.mPlacementId_BannerAd_all, ATBannerAdLoadingExtra.kATBannerAdShowingPisitionBottom);
				return;
			}
			if (index == 2)
			{
				ATRect position = new ATRect(0, Screen.height / 2, Screen.width, 150, true);
				ATBannerAd.Instance.showBannerAd(this.mPlacementId_BannerAd_all, position);
			}
		}
		else
		{
			this.loadBannerAd();
		}
	}

	private string mPlacementId_BannerAd_all;

	private BannerCallback bannerCallback;
}
