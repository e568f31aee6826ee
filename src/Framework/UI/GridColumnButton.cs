using System;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 表格每行的按钮列（如“修改”），打开 控制器/地址模板 的页面，{id} 换成该行的值
    /// </summary>
    public class GridColumnButton
    {
        /// <summary>
        /// 按钮列；icon、css、sortable、hide、toggle 为调用方传入的显示选项，本表格不使用
        /// </summary>
        /// <param name="controller">页面控制器</param>
        /// <param name="type">按钮类型</param>
        /// <param name="title">按钮文字</param>
        /// <param name="name">列名</param>
        /// <param name="fun">取 {id} 值的函数（GridServiceFun.Creat）</param>
        /// <param name="icon">图标</param>
        /// <param name="url">地址模板，如 MemberUserGroupEdit?id={id}</param>
        /// <param name="css">样式类</param>
        /// <param name="sortable">可排序</param>
        /// <param name="align">对齐</param>
        /// <param name="width">宽度（像素）</param>
        /// <param name="hide">隐藏</param>
        /// <param name="toggle">可切换显示</param>
        public GridColumnButton(string controller, GridColumnButtonType type, string title, string name, Func<object, object> fun, string icon, string url, string css, bool sortable, string align, int width, bool hide = false, bool toggle = false)
        {
            Controller = controller;
            Title = title;
            Name = name;
            Fun = fun;
            Url = url;
            Align = align;
            Width = width;
        }

        /// <summary>
        /// 页面控制器
        /// </summary>
        public string Controller { get; }

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 取 {id} 值的函数
        /// </summary>
        public Func<object, object> Fun { get; }

        /// <summary>
        /// 地址模板
        /// </summary>
        public string Url { get; }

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
