/*
 * Registers one permission log type: RegistTo returns a new dictionary that maps the
 * UserNoticeList name to its display label.
 */
using System;
using Lanravia.Common;
using Lanravia.Exceptions;
using Lanravia.Hash;
using Lanravia.Http;

namespace Lanravia.UserNoticeType
{
    /// <summary>
    /// 用于注册权限日志
    /// </summary>
    [Serializable]
    public class UserNoticeLog : IPermissionsLogType
    {
        /// <summary>
        /// 注册日志类型
        /// </summary>
        /// <returns></returns>
        public MyDictionary<string, string> RegistTo()
        {
            var list = new MyDictionary<string, string>();
            // The key is the enum member's name, not its numeric value.
            list.Add(UserNoticeLogType.UserNoticeList.ToString(), "用户消息中心管理");
            return list;
        }
    }

}
