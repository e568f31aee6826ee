/*
 * Web API action filter that lets a request through only when a session admin exists. If a menu
 * name was given, AdminHelper.CheckMenus must also approve it. The filter then installs the admin
 * as the request principal and continues with the base analytics filter.
 */
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http.Controllers;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 管理接口验证：须已登录管理员，给出菜单名称时还须拥有该菜单
    /// </summary>
    public class ApiAdminValidateAttribute : ApiAnalyticsAttribute
    {
        /// <summary>
        /// Null or empty means only the login check runs.
        /// </summary>
        private string MenuName;

        /// <summary>
        /// 只验证管理员登录
        /// </summary>
        public ApiAdminValidateAttribute()
        {
        }

        /// <summary>
        /// 验证管理员登录及菜单权限
        /// </summary>
        /// <param name="menuName">菜单名称</param>
        public ApiAdminValidateAttribute(string menuName)
        {
            MenuName = menuName;
        }

        /// <summary>
        /// 在调用操作方法前发生
        /// </summary>
        /// <param name="filterContext"></param>
        public override void OnActionExecuting(HttpActionContext filterContext)
        {
            ResultModel result = new ResultModel("AdminValidate");
            PermissionsAdmin admin = AdminHelper.GetSessionAdmin();
            if (admin == null)
            {
                // Failure is reported in the ResultModel body, with code 401 and the login URL,
                // while the HTTP status stays 200. Setting Response stops the action from running.
                filterContext.Response = filterContext.Request.CreateResponse(HttpStatusCode.OK, result.Set(false, 401, "管理员未登录或登录已超时！", new { data = AdminHelper.LoginUrl }, true));
                return;
            }
            if (!string.IsNullOrEmpty(MenuName))
            {
                result = AdminHelper.CheckMenus(admin, MenuName);
                if (!result.success)
                {
                    filterContext.Response = filterContext.Request.CreateResponse(HttpStatusCode.OK, result);
                    return;
                }
            }
            // Set before the base filter runs, so later code can read the admin through
            // AuthorizeIHelper.GetPrincipal<PermissionsAdmin>().
            AuthorizeIHelper.SetPrincipal(new ClaimsPrincipal(new AuthorizeIdentity<PermissionsAdmin>(admin)));
            base.OnActionExecuting(filterContext);
        }
    }
}
