using System.Configuration;

namespace Lanravia
{
    /// <summary>
    /// Web.config appSettings 读取（没有或不能转换时用默认值）
    /// </summary>
    public static class AppSettingsHelper
    {
        /// <summary>
        /// 取字符串
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        /// <summary>
        /// 取整数
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取长整数
        /// </summary>
        public static long GetLong(string key, long defaultValue)
        {
            long value;
            return long.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取布尔值（true/false）
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
