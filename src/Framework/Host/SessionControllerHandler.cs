using System.Web.Http.WebHost;
using System.Web.Routing;
using System.Web.SessionState;

namespace Lanravia
{
    /// <summary>
    /// 带会话的 Web API 处理程序（Mono 不理会 SetSessionStateBehavior，由 Global 换上此处理程序）
    /// </summary>
    public class SessionControllerHandler : HttpControllerHandler, IRequiresSessionState
    {
        /// <summary>
        /// 由路由数据创建
        /// </summary>
        public SessionControllerHandler(RouteData routeData) : base(routeData)
        {
        }
    }
}
