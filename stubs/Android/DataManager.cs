// Stands in for com.talnetor.game.baiduzx.DataManager, the news feed's data side in the app:
// the data model the game hands over, and the count of rewarded reads kept per day
// (in the app's SharedPreferences, which are PlayerPrefs here).
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AndroidApp
{
    [UnityEngine.JavaClass("com.talnetor.game.baiduzx.DataManager")]
    public class DataManager
    {
        static int rwardMax = 20;
        static int Today => int.Parse(DateTime.Now.ToString("yyyyMMdd"));

        public static void InitDataModelConfig(string json)
        {
            Debug.Log("[baiduzx] data model " + json);
            rwardMax = (int?)JObject.Parse(json)["rwardMax"] ?? rwardMax;
        }

        public static int GetZXGetNum(AndroidJavaObject activity) =>
            PlayerPrefs.GetInt("ZXGetDay", 0) == Today ? PlayerPrefs.GetInt("ZXGetNum", 0) : 0;

        public static void ResetGetNum(AndroidJavaObject activity) => SetNum(0);

        /// <summary>Counts one rewarded read; false once today's reads reach rwardMax.</summary>
        internal static bool CountRead()
        {
            int n = GetZXGetNum(null);
            if (n >= rwardMax) return false;
            SetNum(n + 1);
            return true;
        }

        static void SetNum(int n)
        {
            PlayerPrefs.SetInt("ZXGetDay", Today);
            PlayerPrefs.SetInt("ZXGetNum", n);
        }
    }
}
