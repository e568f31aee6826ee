/*
 * Groups several log-type enums, most with a single member set explicitly.
 */
namespace Lanravia.PermissionsLogType
{  
    public enum MemberUserGroupLogType
    {
        MemberUserGroupList = 3
    }

    public enum MemberUsersAccountLogType
    {
        MemberUsersAccount = 1000
    }
    public enum MemberUsersLogType
    {
        MemberUsersList = 8,
        EditPass = 10,
        /// <summary>
        /// EditMsg has no explicit value, so it follows EditPass and equals 11.
        /// </summary>
        EditMsg
    }
  
    public enum UserConfigLogType
    {
        /// <summary>
        /// UserConfig has no explicit value and so equals 0.
        /// </summary>
        UserConfig
    }

    public enum UserEmailValidateLogType
    {
        UserEmailValidateList = 8
    }

    public enum UserMobileValidateLogType
    {
        UserMobileValidateList = 8 
    }
}
