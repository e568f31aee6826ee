namespace Lanravia
{
    /// <summary>
    /// 请求的 IP 与地址
    /// </summary>
    public static class IPUrlHelper
    {
        /// <summary>
        /// 客户端 IP（没有请求时为 null）
        /// </summary>
        public static string GetIP()
        {
            return System.Web.HttpContext.Current?.Request.UserHostAddress;
        }

        /// <summary>
        /// 请求的地址（站内路径，含地址参数；没有请求时为 null）
        /// </summary>
        public static string GetUrl()
        {
            return System.Web.HttpContext.Current?.Request.RawUrl;
        }
    }
}
