namespace Lanravia
{
    /// <summary>
    /// 异步搜索选择的一项
    /// </summary>
    public class ChosenSelectAjaxModel
    {
        /// <summary>
        /// 选项值
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 显示文字（已编码的 HTML）
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 是否已选
        /// </summary>
        public bool selected { get; set; }

        /// <summary>
        /// 是否不可选
        /// </summary>
        public bool disabled { get; set; }
    }
}
