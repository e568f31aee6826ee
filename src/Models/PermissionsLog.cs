using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 管理员操作日志
    /// </summary>
    [Serializable]
    public class PermissionsLog : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 日志类型（枚举名）
        /// </summary>
        public string LogType { get; set; } = string.Empty;

        /// <summary>
        /// 日志类型名称
        /// </summary>
        public string LogTypeName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员ID
        /// </summary>
        public long AdminID { get; set; }

        /// <summary>
        /// 管理员账号
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 日志内容
        /// </summary>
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
