// Stand-in for the AnyThink (TopOn) ad SDK's ATNativeAd: renderAdToScene -> impression on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATNativeAd
    {
        public static readonly ATNativeAd Instance = new ATNativeAd();

        private readonly ATAdStore store = new ATAdStore("native");
        private ATNativeAdListener listener;

        public void setListener(ATNativeAdListener listener)
        {
            this.listener = listener;
        }

        public void loadNativeAd(string placementId, Dictionary<string, object> pairs)
        {
            store.Load(placementId, ATAdStore.Describe(pairs), null,
                id => listener?.onAdLoaded(id),
                (id, code, msg) => listener?.onAdLoadFail(id, code, msg));
        }

        public bool hasAdReady(string placementId)
        {
            return store.IsReady(placementId);
        }

        public string checkAdStatus(string placementId)
        {
            return store.Status(placementId);
        }

        /// <summary>Shows nothing when no ad is ready.</summary>
        public void renderAdToScene(string placementId, ATNativeAdView anyThinkNativeAdView)
        {
            // The ad view and its layout are ignored: unlike the SDK, nothing is drawn, and only
            // the impression is posted for the next frame.
            ATCallbackInfo info = store.Take(placementId);
            if (info != null)
            {
                EngineLoop.Post(() => listener?.onAdImpressed(placementId, info));
            }
        }

        public void cleanAdView(string placementId, ATNativeAdView anyThinkNativeAdView)
        {
            Debug.Log("AnyThink native cleanAdView " + placementId);
        }
    }
}
