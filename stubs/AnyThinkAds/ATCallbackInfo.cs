// Stand-in for the AnyThink (TopOn) ad SDK's ATCallbackInfo: the fields the scripts read, parsed from the SDK's JSON text.
using Newtonsoft.Json.Linq;

namespace AnyThinkAds.Api
{
    public class ATCallbackInfo
    {
        public string id;
        public int network_firm_id;
        public string network_placement_id;
        public double adsource_price;
        public string adunit_id;
        public string sub_channel;
        public string reward_custom_data;

        /// <summary>As the SDK builds it: from the ad's info JSON; missing fields stay empty.</summary>
        public ATCallbackInfo(string callbackJson)
        {
            JObject o = string.IsNullOrEmpty(callbackJson) ? new JObject() : JObject.Parse(callbackJson);
            id = (string)o["id"] ?? "";
            network_firm_id = (int?)o["network_firm_id"] ?? 0;
            network_placement_id = (string)o["network_placement_id"] ?? "";
            adsource_price = (double?)o["adsource_price"] ?? 0;
            adunit_id = (string)o["adunit_id"] ?? "";
            sub_channel = (string)o["sub_channel"] ?? "";
            reward_custom_data = (string)o["reward_custom_data"] ?? "";
        }
    }
}
