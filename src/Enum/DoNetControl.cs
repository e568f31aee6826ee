namespace Lanravia.Enum
{
    /// <summary>
    /// 表单及搜索控件类型
    /// </summary>
    public enum DoNetControl
    {
        /// <summary>
        /// 单行文本框
        /// </summary>
        文本框 = 0,

        /// <summary>
        /// 单选下拉菜单，选项来自参数
        /// </summary>
        单选下拉菜单_枚举 = 1,

        /// <summary>
        /// 日期
        /// </summary>
        Date = 2,

        /// <summary>
        /// 密码框
        /// </summary>
        PasswordInput = 3,

        /// <summary>
        /// 图片地址（带预览）
        /// </summary>
        ImageUpLoder = 4,

        /// <summary>
        /// 单选按钮组，选项来自参数
        /// </summary>
        RadioButtonList = 5,

        /// <summary>
        /// 多行文本
        /// </summary>
        textarea = 6,

        /// <summary>
        /// 编辑器（多行文本）
        /// </summary>
        editor = 7,

        /// <summary>
        /// 异步搜索多选，参数为 IChosenSelectAjaxHelper 子类的完整类型名
        /// </summary>
        selectajax = 8,

        /// <summary>
        /// 开关，提示文字的第一项为“开|关”两个标签
        /// </summary>
        启用或禁用 = 9,

        /// <summary>
        /// 验证码
        /// </summary>
        验证码 = 10
    }
}
