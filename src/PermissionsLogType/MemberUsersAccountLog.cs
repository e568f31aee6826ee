/*
 * Registers one permission log type, MemberUsersAccount, with its display label; RegistTo builds a
 * new dictionary on every call, keyed by the enum member's name.
 */
using System.Linq.Expressions;
using System.Data.Entity;
using Lanravia;
using Lanravia.BLL;
using System.Web.Http;
using Lanravia.IBLL;
using Lanravia.Enum;

namespace Lanravia.PermissionsLogType
{
    public class MemberUsersAccountLog : IPermissionsLogType
    {
        /// <summary>
        /// 返回需要自动注册的权限类型
        /// </summary>
        public MyDictionary<string, string> RegistTo()
        {
            var list = new MyDictionary<string, string>();
            list.Add(MemberUsersAccountLogType.MemberUsersAccount.ToString(), "用户资料配置设置信息");

            return list;
        }
    }
}
