/*
 * Serializable record of one login session on a device: the user, login type, access token, device
 * type, client id and name, push registration id, Android SDK level, expiry and creation time and
 * IP. ApiMemberUserValidateAttribute stores an instance of this type, taken from the login check
 * result, as the current principal.
 */
using Lanravia.Enum;
using System;
using System.Linq.Expressions;

namespace Lanravia.Models
{
    /// <summary>
    /// LoginType defaults to "帐号" and DeviceType to Web; ExpiredTime defaults to the construction
    /// time, so a session needs a later expiry set explicitly.
    /// </summary>
    [Serializable]
    public class UserLoginDevice : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 授权类型
        /// </summary>		
        public string LoginType { get; set; } = "帐号";

        /// <summary>
        /// 登录唯一标识
        /// </summary>		
        public string AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// 用户所使用的设备
        /// </summary>		
        public deviceType DeviceType { get; set; } = deviceType.Web;

        /// <summary>
        /// 客户端所使用的客户端的通用或英文名
        /// </summary>		
        public string ClientId { get; set; } = string.Empty;

        /// <summary>
        /// 客户端所使用的客户端的名称
        /// </summary>		
        public string ClientName { get; set; } = string.Empty;

        /// <summary>
        /// 远程通知需要的标识码
        /// </summary>		
        public string RegistrationID { get; set; } = string.Empty;

        /// <summary>
        /// android版本SDK
        /// </summary>		
        public long Sdk_int { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>		
        public DateTime ExpiredTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIp { get; set; } = string.Empty;



    }
}
