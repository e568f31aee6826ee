using Lanravia.Enum;
using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 受限的客户端ID（防火墙）
    /// </summary>
    [Serializable]
    public class PageClientIdSecurity : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string clientId { get; set; } = string.Empty;

        /// <summary>
        /// 对请求IP的处理
        /// </summary>
        public ChildIpOperate childIpOperate { get; set; } = ChildIpOperate.禁止访问;

        /// <summary>
        /// 自动解除的分钟数
        /// </summary>
        public int ipMinute { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; } = string.Empty;
    }
}
