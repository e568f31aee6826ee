namespace Lanravia.Enum
{
    /// <summary>
    /// 正则验证类型，规则见 RegexHelper
    /// </summary>
    public enum RegexEnum
    {
        /// <summary>
        /// 不验证
        /// </summary>
        无验证 = 0,

        /// <summary>
        /// 邮箱地址
        /// </summary>
        邮箱地址 = 1,

        /// <summary>
        /// 用户名：英文字母、数字及下划线，以英文字母或下划线开头，3-18位
        /// </summary>
        LoginName = 2,

        /// <summary>
        /// 昵称：中英文字符、数字及下划线，3-15位
        /// </summary>
        UserName = 3,

        /// <summary>
        /// 密码：大小写字母、数字和下划线，以字母或下划线开头，1-18位
        /// </summary>
        PassWord = 4,

        /// <summary>
        /// 中国大陆手机号码
        /// </summary>
        MobilePhone = 5
    }
}
