using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// JSON 转换
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 对象转 JSON 字符串
        /// </summary>
        public static string ToJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// JSON 字符串转对象
        /// </summary>
        public static T StringToJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
