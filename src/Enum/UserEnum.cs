/*
 * Defines member enums whose explicit integer values, not their names, are what a cast to int
 * yields.
 */
namespace Lanravia.Enum
{
    /// <summary>
    /// 性别
    /// </summary>
    public enum Sex
    {
        未选择 = 0,
        男 = 1,
        女 = 2
    }

    /// <summary>
    /// 用户状态
    /// </summary>
    public enum MemberUsersAccountType
    {
        /// <summary>
        /// Account operations run from 0 to 6 without gaps.
        /// </summary>
        登录 = 0,
        注册 = 1,
        忘记密码 = 2,
        修改密码 = 3,
        修改资料 = 4,
        修改邮箱Step1 = 5,
        修改邮箱Step2 = 6
    }

    /// <summary>
    /// 操作日志
    /// </summary>
    public enum MemberUsersLogType
    {
        /// <summary>
        /// Log values are grouped by tens: account actions 0 to 6, then the 10s, 20s, 30s and 40s,
        /// with -1 below them all.
        /// </summary>
        登录失败 = -1,

        注册 = 0,
        登录 = 1,
        忘记密码 = 2,
        退出登录 = 3,

        修改密码 = 4,
        修改资料 = 5,
        修改邮箱 = 6,

        留言 = 10,
        删除留言 = 11,


        收藏 = 21,
        取消收藏 = 22,

        收货地址 = 31,
        删除收货地址 = 32,

        创建订单 = 40,
        提交支付 = 41,
        支付订单 = 42,
        确认收货 = 43,
        上传评价图片 = 44,
        评价 = 45,
    }
}
