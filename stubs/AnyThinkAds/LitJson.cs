// Stands in for AnyThinkAds.ThirdParty.LitJson, the copy of LitJson that AnyThink's SDK ships:
// hands on to the LitJson package (namespace LitJson). Only the members src/ uses.
namespace AnyThinkAds.ThirdParty.LitJson
{
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public static class JsonMapper
    {
        public static string ToJson(object obj) => global::LitJson.JsonMapper.ToJson(obj);

        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);

        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        {
            global::LitJson.JsonMapper.RegisterImporter<TJson, TValue>(input => importer(input));
        }
    }

    /// <summary>A parsed JSON value: read by key or index, printed by ToString as LitJson does.</summary>
    public class JsonData
    {
        readonly global::LitJson.JsonData inner;

        public JsonData(global::LitJson.JsonData inner) { this.inner = inner; }

        public JsonData this[string key] => Wrap(inner[key]);

        public JsonData this[int index] => Wrap(inner[index]);

        public override string ToString() => inner == null ? "" : inner.ToString();

        static JsonData Wrap(global::LitJson.JsonData d) => d == null ? null : new JsonData(d);
    }
}
