/*
 * Registers one permission log type: RegistTo returns a new dictionary that maps the
 * MemberUserLogList name to its display label.
 */
using System;
using Lanravia.Common;
using Lanravia.Exceptions;
using Lanravia.Hash;
using Lanravia.Http;

namespace Lanravia.MemberUserLogType
{
    /// <summary>
    /// 用于注册权限日志
    /// </summary>
    [Serializable]
    public class MemberUserLogLog : IPermissionsLogType
    {
        /// <summary>
        /// 注册日志类型
        /// </summary>
        /// <returns></returns>
        public MyDictionary<string, string> RegistTo()
        {
            var list = new MyDictionary<string, string>();
            // The key is the enum member's name, not its numeric value.
            list.Add(MemberUserLogLogType.MemberUserLogList.ToString(), "用户操作日志管理");
            return list;
        }
    }

}
