/*
 * Declares one enum whose single member has the value 8.
 */
using System.Web;

namespace Lanravia.UserNoticeType
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public enum UserNoticeLogType
    {
        UserNoticeList = 8
    }
}
