/*
 * Builds the session and cookie settings from appSettings once and keeps them in the runtime cache
 * under a fixed key.
 */
namespace Lanravia
{
    /// <summary>
    /// Session 与 Cookie 设置（读取 Web.config appSettings）
    /// </summary>
    public static class SessionCookieConfigManager
    {
        /// <summary>
        /// 缓存的设置
        /// </summary>
        public static SessionCookieConfig GetConfigByCache()
        {
            // Removing this key, directly or through RemoveStart, makes the next call read the
            // settings again; all callers share the one cached instance, so changing its
            // properties affects everyone.
            return CacheHelper.GetOrSet("SessionCookieConfig_Cache_", () => new SessionCookieConfig()
            {
                IsSession = AppSettingsHelper.GetBool("SessionCookie.IsSession", true),
                IsCookies = AppSettingsHelper.GetBool("SessionCookie.IsCookies", true),
                IsRememberAccount = AppSettingsHelper.GetBool("SessionCookie.IsRememberAccount", true),
                CookieInfoExpires = AppSettingsHelper.GetInt("SessionCookie.CookieInfoExpires", 1440),
                IsUserSigle = AppSettingsHelper.GetBool("SessionCookie.IsUserSigle", false)
            });
        }
    }
}
