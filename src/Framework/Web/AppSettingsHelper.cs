/*
 * Reads typed values from the application's appSettings and falls back to a caller-supplied
 * default when a key is absent or its text does not parse. All getters share one snapshot of the
 * settings.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace Lanravia
{
    /// <summary>
    /// Web.config appSettings 读取（没有或不能转换时用默认值）
    /// </summary>
    public static class AppSettingsHelper
    {
        /// <summary>
        /// appSettings，首次使用时读取一次
        /// </summary>
        static readonly NameValueCollection settings = new NameValueCollection(ConfigurationManager.AppSettings);

        /// <summary>
        /// 取字符串
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            // An empty string in config is returned as is; only a missing key yields the default.
            return settings[key] ?? defaultValue;
        }

        /// <summary>
        /// 取整数
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            int value;
            // A missing key gives null, which fails TryParse, so an absent key and "abc" both
            // return defaultValue, while " 12 " parses to 12 because surrounding whitespace is
            // allowed.
            return int.TryParse(settings[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取长整数
        /// </summary>
        public static long GetLong(string key, long defaultValue)
        {
            long value;
            return long.TryParse(settings[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取布尔值（true/false）
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            // bool.TryParse accepts true/false in any letter case, so "1" or "yes" fall back to
            // the default.
            return bool.TryParse(settings[key], out value) ? value : defaultValue;
        }
    }
}
