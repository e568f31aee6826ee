/*
 * Serializable record of one mobile verification, shaped like UserEmailValidate but keyed by
 * country code and mobile number instead of an email address. It keeps the purpose (SendType,
 * default 注册), user, code, outcome, check counter and the creation, expiry and last-check times
 * and IPs. All three times default to TimeHelper.Now at construction, so any expiry later than
 * creation has to be set by the code that creates the record.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lanravia.Models
{
    using Lanravia.Enum;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Strings default to empty, CheckTimes to 0 and both status flags to false.
    /// </summary>
    [Serializable]
    public class UserMobileValidate : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户UserID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public UserValidateType SendType { get; set; } = UserValidateType.注册;

        /// <summary>
        /// 国际编码
        /// </summary>
        public string CountryCode { get; set; } = string.Empty;

        /// <summary>
        /// 手机联系方式
        /// </summary>
        public string Mobile { get; set; } = string.Empty;

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 验证码
        /// </summary>
        public string VerifyCode { get; set; } = "";

        /// <summary>
        /// 验证结果
        /// </summary>
        public string Result { get; set; } = "";


        /// <summary>
        /// 状态
        /// </summary>		
        public bool Status { get; set; }

        /// <summary>
        /// 验证次数
        /// </summary>		
        public int CheckTimes { get; set; }

        /// <summary>
        /// 验证结果状态
        /// </summary>		
        public bool ResultStatus { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIp { get; set; } = "";

        /// <summary>
        /// 过期时间
        /// </summary>		
        public DateTime ExpiredTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 上次验证时间
        /// </summary>		
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 上次验证IP
        /// </summary>		
        public string LastIp { get; set; } = "";


    }
}
