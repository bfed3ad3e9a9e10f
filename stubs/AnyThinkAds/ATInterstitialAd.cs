// Stand-in for the AnyThink (TopOn) ad SDK's ATInterstitialAd: show -> impression next frame, close the frame after.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        private readonly ATAdStore store = new ATAdStore("interstitial");
        private ATInterstitialAdListener listener;

        /// <summary>One listener for every placement: the last one set gets the callbacks.</summary>
        public void setListener(ATInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void loadInterstitialAd(string placementId, Dictionary<string, object> pairs)
        {
            store.Load(placementId, ATAdStore.Describe(pairs), null,
                id => listener?.onInterstitialAdLoad(id),
                (id, code, msg) => listener?.onInterstitialAdLoadFail(id, code, msg));
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            return store.IsReady(placementId);
        }

        public string checkAdStatus(string placementId)
        {
            return store.Status(placementId);
        }

        public void showInterstitialAd(string placementId)
        {
            ATCallbackInfo info = store.Take(placementId);
            if (info == null)
            {
                EngineLoop.Post(() => listener?.onInterstitialAdFailedToShow(placementId));
                return;
            }
            EngineLoop.Post(() =>
            {
                listener?.onInterstitialAdShow(placementId, info);
                // Unlike the SDK, where the close comes when the user dismisses the ad, this stub
                // closes it by itself one frame after the show callback.
                EngineLoop.Post(() =>
                {
                    Debug.Log("AnyThink interstitial close " + placementId);
                    listener?.onInterstitialAdClose(placementId, info);
                });
            });
        }
    }
}
