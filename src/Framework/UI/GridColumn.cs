using System;

namespace Lanravia
{
    /// <summary>
    /// 表格的一列
    /// </summary>
    public class GridColumn
    {
        /// <summary>
        /// 列；sortable、hide、toggle、css 为调用方传入的显示选项，本表格不使用
        /// </summary>
        /// <param name="title">列标题</param>
        /// <param name="field">字段名</param>
        /// <param name="fun">单元格取值函数（GridServiceFun.Creat）</param>
        /// <param name="sortable">可排序</param>
        /// <param name="align">对齐：left、center</param>
        /// <param name="width">宽度（像素）</param>
        /// <param name="hide">隐藏</param>
        /// <param name="toggle">可切换显示</param>
        /// <param name="css">样式类</param>
        public GridColumn(string title, string field, Func<object, object> fun, bool sortable, string align, int width, bool hide = false, bool toggle = false, string css = "")
        {
            Title = title;
            Field = field;
            Fun = fun;
            Align = align;
            Width = width;
        }

        /// <summary>
        /// 列标题
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string Field { get; }

        /// <summary>
        /// 单元格取值函数
        /// </summary>
        public Func<object, object> Fun { get; }

        /// <summary>
        /// 对齐
        /// </summary>
        public string Align { get; }

        /// <summary>
        /// 宽度（像素）
        /// </summary>
        public int Width { get; }
    }
}
