namespace Lanravia.Enum
{
    /// <summary>
    /// 表格工具栏按钮类型
    /// </summary>
    public enum GridButtonType
    {
        /// <summary>
        /// 打开页面
        /// </summary>
        打开_Tab选项卡 = 0,

        /// <summary>
        /// 把选中行的 id 提交给接口
        /// </summary>
        接口请求 = 1
    }
}
