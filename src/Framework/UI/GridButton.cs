using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 表格工具栏按钮：打开页面，或把选中行的 id（逗号分隔）提交给接口
    /// </summary>
    public class GridButton
    {
        /// <summary>
        /// 工具栏按钮；icon、css 为调用方传入的显示选项，本表格不使用
        /// </summary>
        /// <param name="controller">控制器</param>
        /// <param name="type">按钮类型</param>
        /// <param name="name">按钮名</param>
        /// <param name="title">按钮文字</param>
        /// <param name="action">动作</param>
        /// <param name="icon">图标</param>
        /// <param name="css">样式类</param>
        public GridButton(string controller, GridButtonType type, string name, string title, string action, string icon, string css)
        {
            Controller = controller;
            Type = type;
            Name = name;
            Title = title;
            Action = action;
        }

        /// <summary>
        /// 控制器
        /// </summary>
        public string Controller { get; }

        /// <summary>
        /// 按钮类型
        /// </summary>
        public GridButtonType Type { get; }

        /// <summary>
        /// 按钮名
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// 动作
        /// </summary>
        public string Action { get; }
    }
}
