/*
 * Configuration model over MemberUsers that records which MemberUsersAccountType operation it
 * applies to.
 */
using Lanravia.Enum;
using System;
using System.Linq.Expressions;

namespace Lanravia.Models
{
    [Serializable]
    public class MemberUsersAccount : IModelConfig<MemberUsers>
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public MemberUsersAccountType ModelType { get; set; }
    }
}
