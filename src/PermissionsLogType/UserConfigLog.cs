/*
 * Registers the user-center settings log category, mapping the UserConfig log type name to its
 * display label.
 */
using Lanravia.Enum;

namespace Lanravia.PermissionsLogType
{
    public class UserConfigLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(UserConfigLogType.UserConfig.ToString(), "用户中心设置管理");
            return dic;
        }
    }
}
