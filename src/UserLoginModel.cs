using Newtonsoft.Json;
using System;

namespace Lanravia
{
    /// <summary>
    /// 用户登录信息模型
    /// </summary>
    public class UserLoginModel
    {
        /// <summary>
        /// 是否记住账号,默认为“false”
        /// </summary>
        public bool isRememberAccount { get; set; }
        /// <summary>
        /// 账号
        /// </summary>
        public string account { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// Token
        /// </summary>
        public string accessToken { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime expiredTime { get; set; }
    }
}
