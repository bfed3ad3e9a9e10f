// Stands in for com.talnetor.game.Unity.UnityBridge, the app's bridge to the game: device fields,
// placement ids, the server URL, WeChat login through postMessage, apk install and the SNCC reports.
// The device's own message cipher is not here: getencrypteMsgBody/getdecrypteMsgBody give the body back unchanged.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AndroidApp
{
    [UnityEngine.JavaClass("com.talnetor.game.Unity.UnityBridge")]
    public class UnityBridge
    {
        public static string getRequestBody() => new JObject
        {
            ["version_name"] = "1.0.0", ["imei"] = "860000000000001", ["imei1"] = "860000000000002",
            ["oaid"] = "0000-oaid-stand-in", ["os_version"] = "11", ["brand"] = "StandIn", ["model"] = "StandIn-1",
            ["ua"] = "Mozilla/5.0 (Linux; Android 11; StandIn-1)", ["mac"] = "02:00:00:00:00:00",
            ["device_id"] = getAndroidId(), ["is_r"] = 0, ["is_u"] = 0, ["is_s"] = 0,
        }.ToString(Formatting.None);

        public static string getAndroidId() => "a0d1e2f3a4b5c6d7";
        public static string getWxAppId() => "wx0000000000000000";
        public static string getUpdateTime() => "20240101";

        public static string getInterId() => "inter_placement";
        public static string getBannerId() => "banner_placement";
        public static string getFlowId() => "flow_placement";
        public static string getRewardId() => "reward_placement";
        public static string getFullVideoId() => "fullvideo_placement";

        /// <summary>The game server's base URL (GAME_SERVER_URL), always ending in '/'.</summary>
        public static string getUrl()
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            url = string.IsNullOrEmpty(url) ? "http://127.0.0.1:8088/" : url;
            return url.EndsWith("/") ? url : url + "/";
        }

        public static bool isDeBug() => true;
        public static bool isEncypte() => false;

        public static string isRedConfig(string data)
        {
            Debug.Log("[bridge] isRedConfig " + data);
            return "0";
        }

        public static void noticeCloseSplash() => Debug.Log("[bridge] close splash screen");

        public static void installAPK(AndroidJavaObject activity, string path) => Debug.Log("[bridge] install apk " + path);

        /// <summary>This device is never risky: the proxy's callback(false) on a later frame.</summary>
        public static void IsRiskUser(AndroidJavaProxy callback) =>
            EngineLoop.Post(() => callback.Invoke("callback", new object[] { false }));

        public static void SNCCShow(string adId, int adType, double ecpm) => Debug.Log($"[SNCC] show {adId} type={adType} ecpm={ecpm}");
        public static void SNCCClick(string adId, int adType) => Debug.Log($"[SNCC] click {adId} type={adType}");
        public static void SNCCTopOnShow(int adType, string type, string placementId, string adId, double ecpm) =>
            Debug.Log($"[SNCC] topon show {type} type={adType} placement={placementId} ad={adId} ecpm={ecpm}");
        public static void SNCCWithdraw(string id, float amount, string orderId) => Debug.Log($"[SNCC] withdraw {id} {amount} order={orderId}");
        public static void SNCCSetUserId(string userId) => Debug.Log("[SNCC] user " + userId);
        public static void SNCCRegister() => Debug.Log("[SNCC] register");
        public static void SNCCLogin() => Debug.Log("[SNCC] login");

        public static string getencrypteMsgBody(string body) => body;
        public static string getdecrypteMsgBody(string body) => body;

        /// <summary>
        /// An async native call: {"action_name","handler"[,"params_data"]}. "loginWx" answers
        /// {"handler":…,"data":{"code":…}} with a new login code; any other action an "error".
        /// </summary>
        public static void postMessage(string json)
        {
            var msg = JObject.Parse(json);
            string action = (string)msg["action_name"];
            var reply = new JObject { ["handler"] = msg["handler"] };
            if (action == "loginWx")
                reply["data"] = new JObject { ["code"] = "wx_" + Guid.NewGuid().ToString("N") };
            else
                reply["error"] = "unknown action: " + action;
            Debug.Log("[bridge] postMessage " + action + " -> " + reply.ToString(Formatting.None));
            AndroidUnity.UnitySendMessage("MySentManager", "OnMessageReceive", reply.ToString(Formatting.None));
        }
    }
}
