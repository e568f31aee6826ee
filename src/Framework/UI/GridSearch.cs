using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 表格的一个搜索项，随列表请求以字段名提交
    /// </summary>
    public class GridSearch
    {
        /// <summary>
        /// 搜索项
        /// </summary>
        /// <param name="control">控件类型</param>
        /// <param name="split">调用方传入的显示选项（本表格不使用）</param>
        /// <param name="field">字段名</param>
        /// <param name="title">提示文字</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="width">宽度（像素，0 为默认）</param>
        /// <param name="options">下拉选项（值 → 文字），不用时传 ""</param>
        /// <param name="css">样式类（本表格不使用）</param>
        public GridSearch(DoNetControl control, bool split, string field, string title, string defaultValue = "", int width = 0, object options = null, string css = "")
        {
            Control = control;
            Field = field;
            Title = title;
            DefaultValue = defaultValue;
            Width = width;
            Options = options;
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        public DoNetControl Control { get; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string Field { get; }

        /// <summary>
        /// 提示文字
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; }

        /// <summary>
        /// 宽度（像素，0 为默认）
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// 下拉选项（值 → 文字的字典；"" 为无）
        /// </summary>
        public object Options { get; }
    }
}
