// Stand-in for the AnyThink (TopOn) ad SDK's ATBannerAd: showBannerAd -> impression on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();

        private readonly ATAdStore store = new ATAdStore("banner");
        private ATBannerAdListener listener;

        public void setListener(ATBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void loadBannerAd(string placementId, Dictionary<string, object> pairs)
        {
            store.Load(placementId, ATAdStore.Describe(pairs), null,
                id => listener?.onAdLoad(id),
                (id, code, msg) => listener?.onAdLoadFail(id, code, msg));
        }

        public string checkAdStatus(string placementId)
        {
            return store.Status(placementId);
        }

        /// <summary>At "top" or "bottom" (ATBannerAdLoadingExtra).</summary>
        public void showBannerAd(string placementId, string position)
        {
            Show(placementId, position);
        }

        public void showBannerAd(string placementId, ATRect rect)
        {
            Show(placementId, rect?.ToString());
        }

        public void cleanBannerAd(string placementId)
        {
            // Only logs, unlike the SDK, which removes the placement's banner.
            Debug.Log("AnyThink banner cleanBannerAd " + placementId);
        }

        private void Show(string placementId, string where)
        {
            ATCallbackInfo info = store.Take(placementId);
            if (info != null)
            {
                // Unlike the SDK, no banner is drawn; the position is only logged.
                Debug.Log("AnyThink banner at " + where);
                EngineLoop.Post(() => listener?.onAdImpress(placementId, info));
            }
        }
    }
}
