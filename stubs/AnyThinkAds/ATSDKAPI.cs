// Stand-in for the AnyThink (TopOn) ad SDK's ATSDKAPI: no ad service here; init answers on the next frame.
using UnityEngine;

namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        void initSuccess();
        void initFail(string message);
    }

    public class ATSDKAPI
    {
        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            Debug.Log("ATSDKAPI initSDK appId=" + appId);
            EngineLoop.Post(() => listener?.initSuccess());
        }

        public static void setLogDebug(bool isDebug)
        {
            Debug.Log("ATSDKAPI setLogDebug " + isDebug);
        }
    }
}
