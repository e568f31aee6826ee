/*
 * Reads, writes and removes values in the current request's session, doing nothing when there is
 * no request or session state is unavailable.
 */
namespace Lanravia
{
    /// <summary>
    /// Session 读写
    /// </summary>
    public static class SessionHelper
    {
        /// <summary>
        /// 取值，没有时为 null
        /// </summary>
        public static object Get(string key)
        {
            // Null comes back for a missing key, outside a request, or when session state is off,
            // so null does not prove the key is unset.
            return System.Web.HttpContext.Current?.Session?[key];
        }

        /// <summary>
        /// 写值
        /// </summary>
        public static void Set(string key, object value)
        {
            var session = System.Web.HttpContext.Current?.Session;
            if (session != null)
            {
                session[key] = value;
            }
        }

        /// <summary>
        /// 移除
        /// </summary>
        public static void Remove(string key)
        {
            System.Web.HttpContext.Current?.Session?.Remove(key);
        }
    }
}
