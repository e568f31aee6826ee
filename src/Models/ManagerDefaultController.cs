/*
 * A base controller for back-office pages, together with the view models its subclasses pass to
 * views. PageModel holds the site, title, keywords and description, which are fixed at
 * construction, plus an optional script and CSS block, and it builds back-office links from the
 * site's ID. ListModel adds rendered list HTML and AddModel adds rendered form items; both pass
 * their constructor arguments unchanged to PageModel.
 */
using System.Web;
using System.Web.Mvc;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台页面控制器基类
    /// </summary>
    public abstract class ManagerDefaultController : Controller
    {
        /// <summary>
        /// 后台页面模型
        /// </summary>
        public class PageModel
        {
            /// <summary>
            /// 创建
            /// </summary>
            public PageModel(WebInfo web, string title, string keywords, string description)
            {
                Web = web;
                Title = title;
                Keywords = keywords;
                Description = description;
            }

            /// <summary>
            /// 站点
            /// </summary>
            public WebInfo Web { get; private set; }

            /// <summary>
            /// 标题
            /// </summary>
            public string Title { get; private set; }

            /// <summary>
            /// 关键词
            /// </summary>
            public string Keywords { get; private set; }

            /// <summary>
            /// 描述
            /// </summary>
            public string Description { get; private set; }

            /// <summary>
            /// 页面脚本和样式
            /// </summary>
            public HtmlString ScriptCss { get; set; }

            /// <summary>
            /// 站点后台地址
            /// </summary>
            public string GetSysUrl()
            {
                // Links are scoped to each site by its ID: a site with ID 5 gives "/manager/5/".
                // Web must not be null, or reading Web.ID throws NullReferenceException.
                return "/manager/" + Web.ID + "/";
            }

            /// <summary>
            /// 站点后台某页的地址
            /// </summary>
            public string GetSysUrl(string page)
            {
                // Appends page directly after the trailing slash: "list" on site 5 gives
                // "/manager/5/list", while "/list" would give a double slash.
                return GetSysUrl() + page;
            }
        }

        /// <summary>
        /// 列表页模型
        /// </summary>
        public class ListModel : PageModel
        {
            /// <summary>
            /// 创建
            /// </summary>
            public ListModel(WebInfo web, string title, string keywords, string description) : base(web, title, keywords, description)
            {
            }

            /// <summary>
            /// 列表内容
            /// </summary>
            public HtmlString Content { get; set; }
        }

        /// <summary>
        /// 添加编辑页模型
        /// </summary>
        public class AddModel : PageModel
        {
            /// <summary>
            /// 创建
            /// </summary>
            public AddModel(WebInfo web, string title, string keywords, string description) : base(web, title, keywords, description)
            {
            }

            /// <summary>
            /// 表单项
            /// </summary>
            public HtmlString FormItemList { get; set; }
        }
    }
}
