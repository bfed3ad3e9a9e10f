/*
 * Loads and shows the interstitial placement returned by MySentManager.GetInterId.
 * InterstitalCallback receives the SDK's events, and the start of each load is reported to
 * analytics. ShowInterAd shows a ready ad and otherwise only starts a load.
 */
using System.Collections.Generic;
using UnityEngine;
using AnyThinkAds.Api;
/// <summary>
/// Uses the same interstitial API as FullScreenAd, so each sets its listener just before it shows.
/// </summary>
public class InterAd : AdLoaderBase, IPlatfromFeed
{

    private string mPlacementId_Interad_all;
    private InterstitalCallback callback;


    /**
         * 插屏是否就绪
         */
    public bool AdvPlaIsRead()
    {
        bool ready = ATInterstitialAd.Instance.hasInterstitialAdReady(mPlacementId_Interad_all);
        Debug.Log("Developer isReady interstitial...." + ready + " " + mPlacementId_Interad_all);

        // The status string is fetched only to be logged; readiness comes from
        // hasInterstitialAdReady alone.
        string status = ATInterstitialAd.Instance.checkAdStatus(mPlacementId_Interad_all);
        Debug.Log("Developer checkAdStatus interstitial...." + status + " " + mPlacementId_Interad_all);

        return ready;
    }

    public EnumClass.AdPlatfrom GetAdPlatfrom()
    {
        return EnumClass.AdPlatfrom.topon;
    }

    /// <summary>
    /// Returns the INTERSTITIAL name, which EcpmGroupBase.getData compares against to pick the
    /// interstitial tiering JSON.
    /// </summary>
    protected override string getAdType()
    {
        return EnumClass.AdType.INTERSTITIAL.ToString();
    }

    public void LoadInterAd()
    {
        Debug.Log("AD111加载Inter");
        // The id is refreshed before the readiness check, so the check always uses the current
        // placement.
        mPlacementId_Interad_all = MySentManager.GetInstance().GetInterId();
        if (AdvPlaIsRead())
        {
            return;
        }
        //load InterstitialAd

        ATInterstitialAd.Instance.setListener(new InterstitalCallback());

        Dictionary<string, object> config = new Dictionary<string, object>();
        config.Add("UseRewardedVideoAsInterstitial", "0");
        ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId_Interad_all, config);

        TDAAManager.Event_Interstitial_LoadStartPost();
    }

    public void ShowInterAd()
    {
        if (AdvPlaIsRead())
        {
            Debug.Log("显示插屏 " + mPlacementId_Interad_all);

            ATInterstitialAd.Instance.setListener(new InterstitalCallback());
            ATInterstitialAd.Instance.showInterstitialAd(mPlacementId_Interad_all);
        }
        else
        {
            Debug.Log("没有插屏，加载插屏");
            LoadInterAd();
        }
    }
}
