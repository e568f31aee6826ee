using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// Api注册会员使用的客户端
    /// </summary>
    [Serializable]
    [NotMapped]
    public class Client_LoginMemberUsersDevice : MemberUsers
    {
        /// <summary>
        /// SDK版本
        /// </summary>
        public long Sdk_int { get; set; }
        /// <summary>
        /// 数据来源
        /// </summary>
        public string Source { get; set; } = string.Empty;
        /// <summary>
        /// 设备类型
        /// </summary>
        public deviceType DeviceType { get; set; } = deviceType.Web;
        /// <summary>
        /// 设备的device_token
        /// </summary>
        public string RegistrationID { get; set; } = "";
        /// <summary>
        /// 客户端标志ID
        /// </summary>
        public string ClientId { get; set; } = "";
    }
}
