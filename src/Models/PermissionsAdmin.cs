using System;
using System.Collections.Generic;

namespace Lanravia.Models
{
    /// <summary>
    /// 已登录的管理员
    /// </summary>
    [Serializable]
    public class PermissionsAdmin
    {
        /// <summary>
        /// 管理员ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 管理员账号
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 拥有的菜单（权限）名称
        /// </summary>
        public List<string> Menus { get; set; } = new List<string>();
    }
}
