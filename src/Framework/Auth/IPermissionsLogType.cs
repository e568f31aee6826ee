namespace Lanravia
{
    /// <summary>
    /// 注册权限日志类型（实现类在首次写日志时自动查找）
    /// </summary>
    public interface IPermissionsLogType
    {
        /// <summary>
        /// 日志类型的枚举名 -> 显示名称
        /// </summary>
        /// <returns></returns>
        MyDictionary<string, string> RegistTo();
    }
}
