namespace Lanravia
{
    /// <summary>
    /// 切换单设备登录时清除已保存的登录
    /// </summary>
    public interface IAuthorizeSigle
    {
        /// <summary>
        /// 清除管理员登录
        /// </summary>
        void ClearAdmin();

        /// <summary>
        /// 清除会员登录
        /// </summary>
        void ClearUser();
    }
}
