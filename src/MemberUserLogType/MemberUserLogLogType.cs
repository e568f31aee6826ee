/*
 * Holds a single enum whose only member has the value 8.
 */
namespace Lanravia.MemberUserLogType
{
    public enum MemberUserLogLogType
    {
        MemberUserLogList = 8
    }
}
