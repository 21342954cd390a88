/*
 * Wraps Newtonsoft's JsonConvert with default settings: ToJson serializes any object to a JSON
 * string, and ToObject<T> parses such a string into T.
 */
using Newtonsoft.Json;

namespace IxbeZo.RevitDev.RevitDataExport.Utils
{
    /// <summary>
    /// json帮助类
    /// </summary>
    public static class JsonHelper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
