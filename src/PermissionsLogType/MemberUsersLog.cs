/*
 * Supplies the member-user log categories, mapping three MemberUsersLogType names (user list,
 * password change, profile edit) to their display labels.
 */
using Lanravia.Enum;

namespace Lanravia.PermissionsLogType
{
    [System.Serializable]
    public class MemberUsersLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(MemberUsersLogType.MemberUsersList.ToString(), "用户管理");
            dic.Add(MemberUsersLogType.EditPass.ToString(), "修改密码");
            dic.Add(MemberUsersLogType.EditMsg.ToString(), "修改资料");
            return dic;
        }
    }
}
