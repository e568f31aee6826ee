namespace Lanravia
{
    /// <summary>
    /// 登录 Cookie 设置
    /// </summary>
    public static class CookieHelper
    {
        /// <summary>
        /// 登录有效时长（分钟）
        /// </summary>
        public static int CookieInfoExpires
        {
            get { return SessionCookieConfigManager.GetConfigByCache().CookieInfoExpires; }
        }

        /// <summary>
        /// 是否单设备登录
        /// </summary>
        public static bool IsUserSigle
        {
            get { return SessionCookieConfigManager.GetConfigByCache().IsUserSigle; }
        }
    }
}
