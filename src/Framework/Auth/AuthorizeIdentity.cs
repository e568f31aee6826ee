using System.Security.Claims;

namespace Lanravia
{
    /// <summary>
    /// 当前请求的登录身份，携带登录对象
    /// </summary>
    /// <typeparam name="T">登录对象类型</typeparam>
    public class AuthorizeIdentity<T> : ClaimsIdentity where T : class
    {
        /// <summary>
        /// 登录对象（未登录为null）
        /// </summary>
        public T UserModel { get; }

        /// <summary>
        /// 以登录对象创建身份
        /// </summary>
        /// <param name="model">登录对象</param>
        public AuthorizeIdentity(T model) : base(model == null ? null : typeof(T).Name)
        {
            UserModel = model;
        }
    }
}
