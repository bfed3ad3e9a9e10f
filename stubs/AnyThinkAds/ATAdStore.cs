// Stand-in for the AnyThink (TopOn) ad SDK's native side: per-placement load state shared by the four ad formats.
// Every callback goes through EngineLoop.Post (one step per frame), never inside the call that caused it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AnyThinkAds.Api
{
    /// <summary>Settings of the stand-in for tests and the example (not SDK API).</summary>
    public static class ATStandIn
    {
        /// <summary>Loads fail (on the next frame) while true.</summary>
        public static bool FailLoads;
        /// <summary>A shown rewarded video is watched to the end (onReward, close with isReward true).</summary>
        public static bool RewardComplete = true;
        /// <summary>Price per placement id; others get a stable price hashed from the id (5.0 .. 104.9).</summary>
        public static readonly Dictionary<string, double> Prices = new Dictionary<string, double>();
        /// <summary>Network firm per placement id (one of 15, 8, 28, 22); others get one hashed from the id.</summary>
        public static readonly Dictionary<string, int> Firms = new Dictionary<string, int>();

        private static readonly int[] firmIds = { 15, 8, 28, 22 };
        private static readonly string[] firmNames = { "csj", "ylh", "kwad", "baidu" };

        public static double Price(string placementId)
        {
            double price;
            return Prices.TryGetValue(placementId, out price) ? price : 5 + Hash(placementId) % 1000 / 10.0;
        }

        public static int FirmId(string placementId) { int firm; return Firms.TryGetValue(placementId, out firm) ? firm : firmIds[Hash(placementId) / 1000 % 4]; }

        internal static string FirmName(string placementId) { return firmNames[Array.IndexOf(firmIds, FirmId(placementId))]; }

        /// <summary>Forgets every loaded ad and restores the settings.</summary>
        public static void Reset()
        {
            FailLoads = false;
            RewardComplete = true;
            Prices.Clear();
            Firms.Clear();
            ATAdStore.ClearAll();
        }

        private static uint Hash(string s)
        {
            uint h = 2166136261;
            foreach (char c in s) { h = (h ^ c) * 16777619; }
            return h;
        }
    }

    internal class ATAdStore
    {
        private static readonly List<ATAdStore> stores = new List<ATAdStore>();
        private static int adCount;

        private readonly string kind;
        private readonly Dictionary<string, JObject> ready = new Dictionary<string, JObject>();
        private readonly Dictionary<string, int> loading = new Dictionary<string, int>();

        public ATAdStore(string kind)
        {
            this.kind = kind;
            stores.Add(this);
        }

        internal static void ClearAll()
        {
            foreach (ATAdStore s in stores) { s.ready.Clear(); s.loading.Clear(); }
        }

        internal static string Describe<T>(IDictionary<string, T> extra)
        {
            return extra == null ? "{}" : "{" + string.Join(", ", extra.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        /// <summary>Ready on the next frame (loaded is then called), or failed when the id is empty or loads fail.</summary>
        public void Load(string placementId, string extraText, string userData, Action<string> loaded, Action<string, string, string> failed)
        {
            Debug.Log("AnyThink " + kind + " load " + placementId + " extra=" + extraText);
            if (string.IsNullOrEmpty(placementId) || ATStandIn.FailLoads)
            {
                EngineLoop.Post(() =>
                {
                    Debug.Log("AnyThink " + kind + " load failed " + placementId);
                    failed(placementId, "-1", string.IsNullOrEmpty(placementId) ? "placementId is empty" : "no fill");
                });
                return;
            }
            loading[placementId] = loading.TryGetValue(placementId, out int n) ? n + 1 : 1;
            EngineLoop.Post(() =>
            {
                if (!loading.ContainsKey(placementId)) { return; }   // forgotten by a Reset
                if (--loading[placementId] == 0) { loading.Remove(placementId); }
                adCount++;
                ready[placementId] = new JObject
                {
                    ["id"] = placementId + "_" + adCount,
                    ["network_firm_id"] = ATStandIn.FirmId(placementId),
                    ["network_placement_id"] = ATStandIn.FirmName(placementId) + "_" + placementId,
                    ["adsource_price"] = ATStandIn.Price(placementId),
                    ["adunit_id"] = placementId,
                    ["sub_channel"] = ATStandIn.FirmName(placementId),
                    ["reward_custom_data"] = userData ?? "",
                };
                Debug.Log("AnyThink " + kind + " loaded " + placementId + " price=" + ATStandIn.Price(placementId));
                loaded(placementId);
            });
        }

        public bool IsReady(string placementId)
        {
            return placementId != null && ready.ContainsKey(placementId);
        }

        /// <summary>{"isLoading":…,"isReady":…,"adInfo":{…}}; adInfo is empty when nothing is ready.</summary>
        public string Status(string placementId)
        {
            bool isReady = IsReady(placementId);
            return new JObject
            {
                ["isLoading"] = placementId != null && loading.ContainsKey(placementId),
                ["isReady"] = isReady,
                ["adInfo"] = isReady ? ready[placementId] : new JObject(),
            }.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>Uses the ready ad up (until the next load): its info, or null when none is ready.</summary>
        public ATCallbackInfo Take(string placementId)
        {
            if (!IsReady(placementId))
            {
                Debug.Log("AnyThink " + kind + " show: no ad ready for " + placementId);
                return null;
            }
            ATCallbackInfo info = new ATCallbackInfo(ready[placementId].ToString(Newtonsoft.Json.Formatting.None));
            ready.Remove(placementId);
            Debug.Log("AnyThink " + kind + " show " + placementId + " id=" + info.id);
            return info;
        }
    }
}
