/*
 * MVC action filter for admin pages. With no session admin it redirects to the login page,
 * carrying the current URL as ReturnUrl. When a menu name is given and AdminHelper.CheckMenus
 * rejects it, the filter answers 403 with the encoded message. Otherwise it installs the admin as
 * principal and runs the base analytics filter.
 */
using System.Net;
using System.Security.Claims;
using System.Web;
using System.Web.Mvc;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 管理页面验证：未登录管理员转到登录页，没有菜单权限返回 403 及提示
    /// </summary>
    public class PageAdminValidateAttribute : PageAnalyticsAttribute
    {
        private string MenuName;

        /// <summary>
        /// 验证管理员登录及菜单权限
        /// </summary>
        /// <param name="menuName">菜单名称</param>
        /// <param name="isPage">调用处传 true；验证不依赖此值</param>
        /// <param name="isAjax">调用处传 false；验证不依赖此值</param>
        public PageAdminValidateAttribute(string menuName, bool isPage = true, bool isAjax = false)
        {
            MenuName = menuName;
        }

        /// <summary>
        /// 在调用操作方法前发生
        /// </summary>
        /// <param name="filterContext"></param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            PermissionsAdmin admin = AdminHelper.GetSessionAdmin();
            if (admin == null)
            {
                filterContext.Result = new RedirectResult(AdminHelper.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(filterContext.HttpContext.Request.RawUrl));
                return;
            }
            // CheckMenus runs even for an empty MenuName, but its result is acted on only when
            // MenuName is set.
            ResultModel result = AdminHelper.CheckMenus(admin, MenuName);
            if (!string.IsNullOrEmpty(MenuName) && !result.success)
            {
                filterContext.HttpContext.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                // The message is HTML-encoded because it is returned as text/html.
                filterContext.Result = new ContentResult() { Content = HttpUtility.HtmlEncode(result.showMessage), ContentType = "text/html; charset=utf-8" };
                return;
            }
            AuthorizeIHelper.SetPrincipal(new ClaimsPrincipal(new AuthorizeIdentity<PermissionsAdmin>(admin)));
            base.OnActionExecuting(filterContext);
        }
    }
}
