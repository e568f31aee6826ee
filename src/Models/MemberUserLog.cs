/*
 * Serializable log entry tied to a user by UserID. It records a MemberUsersLogType, the mobile,
 * email and user name involved, a free-text message, and the time and IP of creation. Strings
 * default to empty and AddTime to TimeHelper.Now when constructed.
 */
using Lanravia.Enum;
using System;

namespace Lanravia.Models
{
    [Serializable]
    public class MemberUserLog : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// UserID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>		
        public MemberUsersLogType MemberUsersLogType { get; set; }

        /// <summary>
        /// 手机联系方式验证
        /// </summary>		
        public string Mobile { get; set; } = string.Empty;

        /// <summary>
        /// 常用邮箱验证
        /// </summary>		
        public string Email { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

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
