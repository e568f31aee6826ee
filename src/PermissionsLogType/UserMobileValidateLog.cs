/*
 * Registers the UserMobileValidateList permission log type under its enum member name with a
 * display label, and RegistTo returns a newly built one-entry dictionary each time.
 */
using System;
using System.Linq.Expressions;
using System.Data.Entity;
using Lanravia;
using Lanravia.BLL;
using System.Web.Http;
using Lanravia.IBLL;
using Lanravia.Enum;

namespace Lanravia.PermissionsLogType
{
    [Serializable]
    public class UserMobileValidateLog : IPermissionsLogType
    {
        /// <summary>
        /// 返回需要自动注册的权限类型
        /// </summary>
        public MyDictionary<string, string> RegistTo()
        {
            var list = new MyDictionary<string, string>();
            list.Add(UserMobileValidateLogType.UserMobileValidateList.ToString(), "用户手机验证管理");

            return list;
        }

    }
}
