/*
 * Keeps a request's login state in two places. The current principal is set on both
 * HttpContext.User and Thread.CurrentPrincipal and read back by identity type. Named string
 * dictionaries are written to Session, to an HttpOnly cookie, or to both, as the cached
 * session/cookie config directs. GetAuthorizeSession and GetAuthorizeCookies each read that data
 * back from one store.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 登录状态：当前请求的身份，以及按名称保存在 Session/Cookies 的登录信息
    /// </summary>
    public static class AuthorizeIHelper
    {
        /// <summary>
        /// 设置当前请求的身份
        /// </summary>
        /// <param name="principal">身份</param>
        public static void SetPrincipal(ClaimsPrincipal principal)
        {
            if (System.Web.HttpContext.Current != null)
            {
                System.Web.HttpContext.Current.User = principal;
            }
            // Thread.CurrentPrincipal is set even when an HttpContext exists, so GetPrincipal
            // finds the identity with or without one.
            Thread.CurrentPrincipal = principal;
        }

        /// <summary>
        /// 得到当前请求中 T 类型的登录身份，没有为null
        /// </summary>
        /// <typeparam name="T">登录对象类型</typeparam>
        /// <returns></returns>
        public static AuthorizeIdentity<T> GetPrincipal<T>() where T : class
        {
            var principal = (System.Web.HttpContext.Current != null ? System.Web.HttpContext.Current.User : Thread.CurrentPrincipal) as ClaimsPrincipal;
            // Returns the first identity of type AuthorizeIdentity<T>. A non-claims principal or a
            // missing identity gives null.
            return principal?.Identities.OfType<AuthorizeIdentity<T>>().FirstOrDefault();
        }

        /// <summary>
        /// 按名称保存登录信息：按配置写入 Session 和/或 Cookies
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="data">登录信息</param>
        /// <param name="isSessionOnly">只写入 Session</param>
        public static void SetAuthorize(string name, MyDictionary<string, string> data, bool isSessionOnly)
        {
            var context = System.Web.HttpContext.Current;
            if (context == null)
            {
                return;
            }
            var config = SessionCookieConfigManager.GetConfigByCache();
            // If isSessionOnly is set, only Session is written. Otherwise Session is written when
            // IsSession is set, and the cookie when IsCookies is set or IsSession is not. With
            // both flags false, the cookie is therefore the fallback store.
            if (isSessionOnly || config.IsSession)
            {
                SessionHelper.Set(name, data);
            }
            if (!isSessionOnly && (config.IsCookies || !config.IsSession))
            {
                HttpCookie cookie = new HttpCookie(name);
                foreach (var item in data)
                {
                    cookie.Values[item.Key] = item.Value;
                }
                cookie.HttpOnly = true;
                // The cookie expires CookieHelper.CookieInfoExpires minutes from now, in server
                // local time.
                cookie.Expires = DateTime.Now.AddMinutes(CookieHelper.CookieInfoExpires);
                context.Response.Cookies.Set(cookie);
            }
        }

        /// <summary>
        /// 读取 Session 中按名称保存的登录信息，没有为null
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static MyDictionary<string, string> GetAuthorizeSession(string name)
        {
            return SessionHelper.Get(name) as MyDictionary<string, string>;
        }

        /// <summary>
        /// 读取 Cookies 中按名称保存的登录信息，没有为null
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static MyDictionary<string, string> GetAuthorizeCookies(string name)
        {
            HttpCookie cookie = System.Web.HttpContext.Current?.Request.Cookies[name];
            if (cookie == null)
            {
                return null;
            }
            var data = new MyDictionary<string, string>();
            // Null keys, which come from values without a name, are skipped. A cookie with no
            // subkeys yields an empty dictionary, not null.
            foreach (string key in cookie.Values.AllKeys.Where(k => k != null))
            {
                data[key] = cookie.Values[key];
            }
            return data;
        }
    }
}
