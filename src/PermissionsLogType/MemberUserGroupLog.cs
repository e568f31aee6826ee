/*
 * Registers the member-group log category, mapping the MemberUserGroupList log type name to its
 * display label.
 */
using Lanravia.Enum;

namespace Lanravia.PermissionsLogType
{
    [System.Serializable]
    public class MemberUserGroupLog : IPermissionsLogType {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(MemberUserGroupLogType.MemberUserGroupList.ToString(), "会员等级管理");
            return dic;
        }
    }
}
