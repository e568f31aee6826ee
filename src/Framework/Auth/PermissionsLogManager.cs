/*
 * Writes admin action logs, turning an enum log type into a stored type code and a display name.
 * Display names come from every concrete IPermissionsLogType class in that interface's assembly.
 * Their RegistTo entries are collected once into a lookup that all later calls reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 管理员操作日志
    /// </summary>
    public static class PermissionsLogManager
    {
        /// <summary>
        /// Null until the first lookup, and assigned only after the full map is built.
        /// </summary>
        private static Dictionary<string, string> logTypeNames;

        /// <summary>
        /// 写入一条管理员操作日志
        /// </summary>
        /// <param name="logType">日志类型（任一已注册的日志枚举值）</param>
        /// <param name="adminId">管理员ID</param>
        /// <param name="userName">管理员账号</param>
        /// <param name="name">管理员名称</param>
        /// <param name="message">日志内容</param>
        /// <returns>返回 主键>=0为 成功</returns>
        public static long Insert(System.Enum logType, long adminId, string userName, string name, string message)
        {
            string typeName;
            // A missing entry leaves typeName null, so LogTypeName falls back to the code. For
            // example, with no registered key "X", both columns store "X".
            GetLogTypeNames().TryGetValue(logType.ToString(), out typeName);
            return PermissionsLogServices.Insert(new PermissionsLog()
            {
                LogType = logType.ToString(),
                LogTypeName = typeName ?? logType.ToString(),
                AdminID = adminId,
                UserName = userName,
                Name = name,
                Message = message,
                AddTime = TimeHelper.Now,
                AddIp = IPUrlHelper.GetIP() ?? ""
            });
        }

        /// <summary>
        /// 首次使用时查找所有 IPermissionsLogType 实现，得到 日志类型 -> 显示名称
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetLogTypeNames()
        {
            if (logTypeNames == null)
            {
                var names = new Dictionary<string, string>();
                var types = typeof(IPermissionsLogType).Assembly.GetTypes()
                    .Where(t => t.IsClass && !t.IsAbstract && typeof(IPermissionsLogType).IsAssignableFrom(t));
                foreach (var type in types)
                {
                    // Each class needs a parameterless constructor for Activator.CreateInstance. A
                    // key registered twice keeps the last value seen.
                    foreach (var item in ((IPermissionsLogType)Activator.CreateInstance(type)).RegistTo())
                    {
                        names[item.Key] = item.Value;
                    }
                }
                logTypeNames = names;
            }
            return logTypeNames;
        }
    }
}
