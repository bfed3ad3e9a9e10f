// Stands in for com.talnetor.game.baiduzx.BaiduNei, the app's Baidu news feed reader: Load preloads,
// Show opens the reader, one article is read (counted by DataManager and in the box data file the
// game reads, and sent to the game's server as the app does), and the reader returns through the
// listener's goHome on a later frame.
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AndroidApp
{
    [UnityEngine.JavaClass("com.talnetor.game.baiduzx.BaiduNei")]
    public class BaiduNei
    {
        static readonly BaiduNei instance = new BaiduNei();

        public static BaiduNei Get() => instance;

        public void Load(AndroidJavaObject activity, string id) => Debug.Log("[baiduzx] load feed " + id);

        public void Show(AndroidJavaObject activity, string id, AndroidJavaProxy listener) => Show(activity, id, "", 0, listener);

        public void Show(AndroidJavaObject activity, string id, string message, int num, AndroidJavaProxy listener)
        {
            Debug.Log($"[baiduzx] open feed {id} {message} {num}");
            if (DataManager.CountRead()) CountInBoxFile();
            EngineLoop.Post(() => listener.Invoke("goHome", new object[0]));
        }

        // The game's box data file (AndroidJosnTool): the app adds the read to DayGetNumber_news.
        static readonly HttpClient http = new HttpClient();

        static void CountInBoxFile()
        {
            string path = Application.persistentDataPath + "/BXAWARDJSON.json";
            if (!File.Exists(path)) return;
            var box = JObject.Parse(File.ReadAllText(path));
            box["DayGetNumber_news"] = ((int?)box["DayGetNumber_news"] ?? 0) + 1;
            File.WriteAllText(path, box.ToString(Formatting.None));
            Debug.Log("[baiduzx] read one article, today " + box["DayGetNumber_news"]);
            // The app keeps the day's count in the player's game data, read back at the next login.
            var body = new JObject { ["set"] = new JObject { ["DayGetNumber_news"] = box["DayGetNumber_news"] } };
            var post = new HttpRequestMessage(HttpMethod.Post, UnityBridge.getUrl() + "game/patchData")
            {
                Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json")
            };
            post.Headers.Add("X-Auth-Token", (string)box["Token"]);
            try { Debug.Log("[baiduzx] game/patchData " + http.Send(post).StatusCode); }
            catch (HttpRequestException e) { Debug.Log("[baiduzx] game/patchData failed: " + e.Message); }
        }
    }
}
