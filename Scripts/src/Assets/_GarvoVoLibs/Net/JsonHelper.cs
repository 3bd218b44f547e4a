using Newtonsoft.Json;

namespace Assets._GarvoVoLibs.Net
{
    /// <summary>
    /// JSON of game states and messages. Type names are written wherever a declared type is a base
    /// class or interface (the action lists, the pending action), so a saved Game loads back with
    /// its action classes.
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
