using Lanravia.Enum;
using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 受限的IP（防火墙）
    /// </summary>
    [Serializable]
    public class PageIpSecurity : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string ipAddress { get; set; } = string.Empty;

        /// <summary>
        /// 来源客户端ID
        /// </summary>
        public string clientId { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; } = string.Empty;

        /// <summary>
        /// 封禁方式
        /// </summary>
        public BanType banType { get; set; } = BanType.永久;

        /// <summary>
        /// 解除时间
        /// </summary>
        public DateTime deblockingTime { get; set; } = TimeHelper.Now;
    }
}
