// Stand-in for the AnyThink (TopOn) ad SDK's ATRewardedVideo: show -> play start, next frame -> play end, reward, close.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        private readonly ATAdStore store = new ATAdStore("rewarded video");
        private ATRewardedVideoListener listener;

        public void setListener(ATRewardedVideoListener listener)
        {
            this.listener = listener;
        }

        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            string userData = null;
            pairs?.TryGetValue("UserExtraData", out userData);
            store.Load(placementId, ATAdStore.Describe(pairs), userData,
                id => listener?.onRewardedVideoAdLoaded(id),
                (id, code, msg) => listener?.onRewardedVideoAdLoadFail(id, code, msg));
        }

        public bool hasAdReady(string placementId)
        {
            return store.IsReady(placementId);
        }

        public string checkAdStatus(string placementId)
        {
            return store.Status(placementId);
        }

        public void showAd(string placementId)
        {
            ATCallbackInfo info = store.Take(placementId);
            if (info == null)
            {
                EngineLoop.Post(() => listener?.onRewardedVideoAdPlayFail(placementId, "-1", "no ad ready"));
                return;
            }
            // Unlike the SDK, the reward comes from ATStandIn.RewardComplete rather than a watched
            // video, and the close follows one frame after play start with no user action.
            bool isReward = ATStandIn.RewardComplete;
            EngineLoop.Post(() =>
            {
                listener?.onRewardedVideoAdPlayStart(placementId, info);
                EngineLoop.Post(() =>
                {
                    Debug.Log("AnyThink rewarded video close " + placementId + " isReward=" + isReward);
                    if (isReward)
                    {
                        listener?.onRewardedVideoAdPlayEnd(placementId, info);
                        listener?.onReward(placementId, info);
                    }
                    listener?.onRewardedVideoAdPlayClosed(placementId, isReward, info);
                });
            });
        }
    }
}
