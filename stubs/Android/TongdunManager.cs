// Stands in for com.talnetor.game.tongdunManager, the app's wrapper of the Tongdun anti-fraud SDK:
// Init collects this device's black box and answers the FMCallback proxy's onEvent on a later frame;
// GetBlackbox is the SDK's synchronous fallback.
using UnityEngine;

namespace AndroidApp
{
    [UnityEngine.JavaClass("com.talnetor.game.tongdunManager")]
    public class TongdunManager
    {
        /// <summary>This device's black box (fixed per device, as the SDK's is between runs).</summary>
        public static string BlackBox => "tdbb_" + UnityBridge.getAndroidId();

        public static void Init(AndroidJavaObject activity, string env) => Init(activity, env, 3, null);

        public static void Init(AndroidJavaObject activity, string env, AndroidJavaProxy callback) => Init(activity, env, 3, callback);

        public static void Init(AndroidJavaObject activity, string env, int s, AndroidJavaProxy callback)
        {
            Debug.Log($"[tongdun] Init env={env} collect={s * 300}ms");
            if (callback != null)
                EngineLoop.Post(() => callback.Invoke("onEvent", new object[] { BlackBox }));
        }

        public static string GetBlackbox(AndroidJavaObject activity) => BlackBox;
    }
}
