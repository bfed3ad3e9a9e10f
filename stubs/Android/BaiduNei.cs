// Stands in for com.talnetor.game.baiduzx.BaiduNei, the app's Baidu news feed reader: Load preloads,
// Show opens the reader, one article is read (counted by DataManager and in the box data file the
// game reads), and the reader returns through the listener's goHome on a later frame.
using System.IO;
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
        static void CountInBoxFile()
        {
            string path = Application.persistentDataPath + "/BXAWARDJSON.json";
            if (!File.Exists(path)) return;
            var box = JObject.Parse(File.ReadAllText(path));
            box["DayGetNumber_news"] = ((int?)box["DayGetNumber_news"] ?? 0) + 1;
            File.WriteAllText(path, box.ToString(Formatting.None));
            Debug.Log("[baiduzx] read one article, today " + box["DayGetNumber_news"]);
        }
    }
}
