// Stand-in for the admin sign-in of the CMS's permissions module, which is not part of this module.
// It checks a name and password against the admins listed in the appSettings key "AdminAccounts"
// ("name:password:menu1,menu2;name2:password2:menu1"), puts that PermissionsAdmin into the session
// under AdminHelper.SessionKey (read by ApiAdminValidateAttribute/PageAdminValidateAttribute) and
// redirects to ReturnUrl. Global registers it as the route AdminHelper.LoginUrl.
using System.Linq;
using System.Web;
using System.Web.Routing;
using System.Web.SessionState;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 管理员登录页（权限模块登录的替身）
    /// </summary>
    public class AdminSignInHandler : IHttpHandler, IRequiresSessionState, IRouteHandler
    {
        /// <summary>
        /// 未设置 "AdminAccounts" 时的管理员列表：admin 拥有全部菜单，viewer 只能查看会员列表
        /// </summary>
        public const string DefaultAccounts = "admin:admin123:MemberUserGroupList,MemberUserGroupEdit,MemberUserGroupAdd,MemberUserGroupDelete,"
            + "MemberUserLogList,MemberUserLogDelete,MemberUsersList,MemberUsersEdit,MemberUsersAdd,MemberUsersDelete,UserConfig,"
            + "UserFilesList,UserFilesDelete,UserLoginDeviceList,UserLoginDeviceDelete,UserNoticeList,UserNoticeAdd,UserNoticeDelete,"
            + "MemberUsersAccountList,MemberUsersAccountEdit,MemberUsersAccountAdd,MemberUsersAccountDelete;viewer:viewer123:MemberUsersList";

        /// <summary>
        /// 可重复使用
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// 路由得到处理程序
        /// </summary>
        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return this;
        }

        /// <summary>
        /// GET 显示登录表单，POST 验证账号密码并登录
        /// </summary>
        public void ProcessRequest(System.Web.HttpContext context)
        {
            string returnUrl = context.Request["ReturnUrl"] ?? "/";
            string message = "";
            if (context.Request.HttpMethod == "POST")
            {
                PermissionsAdmin admin = FindAdmin(context.Request.Form["UserName"], context.Request.Form["Password"]);
                if (admin != null)
                {
                    context.Session[AdminHelper.SessionKey] = admin;
                    context.Response.Redirect(returnUrl, false);
                    return;
                }
                message = "账号或密码错误！";
            }
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>管理员登录</title></head><body>"
                + "<h1>管理员登录</h1><p>" + message + "</p>"
                + "<form method=\"post\"><input type=\"hidden\" name=\"ReturnUrl\" value=\"" + HttpUtility.HtmlAttributeEncode(returnUrl) + "\">"
                + "<p><label>账号 <input name=\"UserName\"></label></p>"
                + "<p><label>密码 <input type=\"password\" name=\"Password\"></label></p>"
                + "<p><button type=\"submit\">登录</button></p></form></body></html>");
        }

        /// <summary>
        /// 在设置的管理员列表中查找账号密码都相符的管理员，没有为null
        /// </summary>
        private static PermissionsAdmin FindAdmin(string userName, string password)
        {
            string[] accounts = AppSettingsHelper.GetString("AdminAccounts", DefaultAccounts).Split(';');
            for (int i = 0; i < accounts.Length; i++)
            {
                string[] parts = accounts[i].Split(':');
                if (parts.Length == 3 && parts[0] == userName && parts[1] == password)
                {
                    return new PermissionsAdmin()
                    {
                        ID = i + 1,
                        UserName = parts[0],
                        Name = parts[0],
                        Menus = parts[2].Split(',').ToList()
                    };
                }
            }
            return null;
        }
    }
}
