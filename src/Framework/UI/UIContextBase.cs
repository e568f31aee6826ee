using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 后台表格与表单的创建入口
    /// </summary>
    public static partial class UIContextBase
    {
        /// <summary>
        /// 从 控制器/动作 接口加载数据的表格
        /// </summary>
        /// <param name="controller">接口控制器</param>
        /// <param name="listAction">列表动作</param>
        public static FlexiGrid SimpleGrid(string controller, string listAction)
        {
            return new FlexiGrid(controller, listAction);
        }

        /// <summary>
        /// 表单
        /// </summary>
        /// <param name="title">表单标题</param>
        /// <param name="formKey">表单名，也是校验结果的名称</param>
        public static FormValidator SimpleFormValidator(string title, string formKey)
        {
            return new FormValidator(title, formKey);
        }

        /// <summary>
        /// HTML 属性值编码
        /// </summary>
        static string Attr(string s)
        {
            return HttpUtility.HtmlAttributeEncode(s ?? "");
        }

        /// <summary>
        /// HTML 文本编码
        /// </summary>
        static string Html(string s)
        {
            return HttpUtility.HtmlEncode(s ?? "");
        }
    }
}
