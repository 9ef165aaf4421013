// Stand-in for LitJson's JsonMapper: hands on to Newtonsoft.Json. Like LitJson it writes and
// reads the public fields and properties of the game's classes, unindented.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj)
        {
            StringWriter writer = new StringWriter();
            JsonSerializer.Create(_settings).Serialize(writer, obj);
            return writer.ToString();
        }

        public static T ToObject<T>(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                return JsonSerializer.Create(_settings).Deserialize<T>(reader);
            }
        }

        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JsonData.Wrap(JToken.ReadFrom(reader));
            }
        }
    }
}
