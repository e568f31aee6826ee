namespace Lanravia
{
    /// <summary>
    /// 站点信息
    /// </summary>
    public class WebInfo
    {
        /// <summary>
        /// 站点ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 站点语言
        /// </summary>
        public string Language { get; set; } = string.Empty;

        /// <summary>
        /// 站点系统路径（选择接口地址 selectapi/{SysPath}... 中的一段）
        /// </summary>
        public string SysPath { get; set; } = string.Empty;

        /// <summary>
        /// 列表搜索是否翻译
        /// </summary>
        public bool ListSearchTranslate { get; set; }

        /// <summary>
        /// 列表按钮是否翻译
        /// </summary>
        public bool ListButtonTranslate { get; set; }

        /// <summary>
        /// 列表表格是否翻译
        /// </summary>
        public bool ListGridTranslate { get; set; }

        /// <summary>
        /// 提示是否翻译
        /// </summary>
        public bool AlertTranslate { get; set; }

        /// <summary>
        /// 添加编辑表单是否翻译
        /// </summary>
        public bool AddEditTranslate { get; set; }
    }
}
