// Stands in for com.talnetor.game.TDSDKManager, the app's wrapper of the TalkingData analytics SDK:
// init and onEvent only log what the SDK would send.
using UnityEngine;

namespace AndroidApp
{
    [UnityEngine.JavaClass("com.talnetor.game.TDSDKManager")]
    public class TDSDKManager
    {
        public static void init(AndroidJavaObject activity, string channel) => Debug.Log("[TDSDK] init channel=" + channel);

        public static void onEvent(AndroidJavaObject activity, string eventId, double value, string data) =>
            Debug.Log($"[TDSDK] onEvent {eventId} value={value} data={data}");
    }
}
