using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZenleZo.Tools.Utils
{
    public static class JsonHelper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Numbers come back as long or double, strings as string, nested objects and arrays as JToken.
        /// </summary>
        public static Dictionary<string, object> Json2ObjectDictionary(string json)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }
    }
}
