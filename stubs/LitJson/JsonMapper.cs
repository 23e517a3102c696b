// Stand-in for LitJson's JsonMapper: objects to JSON and back over public fields and properties, done by Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            // LitJson builds every member anew rather than filling a list the constructor already made.
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.None,
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
