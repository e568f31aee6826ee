/*
 * Caches the site settings under one fixed key; the debug flag comes from appSettings key
 * Web.isDeBug and is false when that key is absent.
 */
namespace Lanravia
{
    /// <summary>
    /// 站点设置（读取 Web.config appSettings）
    /// </summary>
    public static class WebConfigManager
    {
        /// <summary>
        /// 缓存的设置
        /// </summary>
        public static WebConfig GetConfigByCache()
        {
            return CacheHelper.GetOrSet("WebConfig_Cache_", () => new WebConfig()
            {
                isDeBug = AppSettingsHelper.GetBool("Web.isDeBug", false)
            });
        }
    }
}
