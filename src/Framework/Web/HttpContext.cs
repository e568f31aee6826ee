namespace Lanravia
{
    /// <summary>
    /// 当前请求上下文
    /// </summary>
    public static class HttpContext
    {
        /// <summary>
        /// 当前请求的 System.Web.HttpContext（没有请求时为 null）
        /// </summary>
        public static System.Web.HttpContext Current
        {
            get { return System.Web.HttpContext.Current; }
        }
    }
}
