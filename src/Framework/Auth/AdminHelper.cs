using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 管理员登录与菜单权限
    /// </summary>
    public static class AdminHelper
    {
        /// <summary>
        /// Session 中保存已登录管理员（PermissionsAdmin）的键
        /// </summary>
        public const string SessionKey = "PermissionsAdmin";

        /// <summary>
        /// 管理员登录页地址
        /// </summary>
        public const string LoginUrl = "/admin/login";

        /// <summary>
        /// 得到 Session 中已登录的管理员，未登录为null
        /// </summary>
        /// <returns></returns>
        public static PermissionsAdmin GetSessionAdmin()
        {
            return SessionHelper.Get(SessionKey) as PermissionsAdmin;
        }

        /// <summary>
        /// 判断管理员是否拥有该菜单（权限）名称
        /// </summary>
        /// <param name="admin">管理员</param>
        /// <param name="menuName">菜单名称</param>
        /// <returns></returns>
        public static ResultModel CheckMenus(PermissionsAdmin admin, string menuName)
        {
            ResultModel result = new ResultModel("CheckMenus");
            if (admin != null && admin.Menus != null && admin.Menus.Contains(menuName))
            {
                return result.Set(true, 0, "有权限！");
            }
            return result.Set(false, 403, "您没有该操作的权限！");
        }
    }
}
