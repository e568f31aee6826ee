namespace Lanravia
{
    /// <summary>
    /// 下拉菜单的一个选项
    /// </summary>
    public class ChosenDisableModel
    {
        /// <summary>
        /// 选项值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 显示文字
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 是否不可选
        /// </summary>
        public bool Disabled { get; set; }
    }
}
