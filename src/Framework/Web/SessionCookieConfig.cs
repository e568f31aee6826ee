namespace Lanravia
{
    /// <summary>
    /// Session 与 Cookie 设置
    /// </summary>
    public class SessionCookieConfig
    {
        /// <summary>
        /// 登录信息是否写入 Session
        /// </summary>
        public bool IsSession { get; set; }

        /// <summary>
        /// 登录信息是否写入 Cookie
        /// </summary>
        public bool IsCookies { get; set; }

        /// <summary>
        /// 是否记住账号
        /// </summary>
        public bool IsRememberAccount { get; set; }

        /// <summary>
        /// 登录有效时长（分钟）
        /// </summary>
        public int CookieInfoExpires { get; set; }

        /// <summary>
        /// 是否单设备登录
        /// </summary>
        public bool IsUserSigle { get; set; }
    }
}
