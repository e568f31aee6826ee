namespace Lanravia.Enum
{
    /// <summary>
    /// 表格行按钮类型
    /// </summary>
    public enum GridColumnButtonType
    {
        /// <summary>
        /// 打开该行的页面（如修改页）
        /// </summary>
        打开_Tab选项卡 = 0
    }
}
