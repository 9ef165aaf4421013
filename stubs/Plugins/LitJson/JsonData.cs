// Stand-in for LitJson's JsonData: a parsed JSON value (a Newtonsoft.Json JToken inside) that the
// callers index by property name and cast to string, int or long; JSON null reads as null.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        readonly JToken _token;

        JsonData(JToken token) { _token = token; }

        internal static JsonData Wrap(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : new JsonData(token);
        }

        public JsonData this[string propName]
        {
            get
            {
                JObject obj = _token as JObject;
                if (obj == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                JToken value;
                if (!obj.TryGetValue(propName, out value)) throw new KeyNotFoundException("The given key '" + propName + "' was not present in the JsonData.");
                return Wrap(value);
            }
        }

        public string ToJson()
        {
            return _token.ToString(Formatting.None);
        }

        /// <summary>
        /// Objects and arrays print as compact JSON here, unlike LitJson, whose ToString gives the
        /// fixed texts "JsonData object" and "JsonData array".
        /// </summary>
        public override string ToString()
        {
            JValue value = _token as JValue;
            return value != null ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : ToJson();
        }

        public static explicit operator string(JsonData data)
        {
            // A null JsonData casts to a null string here, whereas LitJson reads the type of the
            // null instance and throws NullReferenceException.
            if (data == null) return null;
            if (data._token.Type != JTokenType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)data._token;
        }

        public static explicit operator int(JsonData data)
        {
            if (data == null || data._token.Type != JTokenType.Integer) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)data._token;
        }

        public static explicit operator long(JsonData data)
        {
            if (data == null || data._token.Type != JTokenType.Integer) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return (long)data._token;
        }
    }
}
