// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json (Facebook is not available here): turns JSON
// text into Dictionary<string, object>, List<object>, string, long, double, bool or null, as MiniJSON
// does; the same parser as the store's MiniJSON stand-in.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return UnityEngine.Purchasing.MiniJSON.Json.Deserialize(json);
        }
    }
}
