using System.Web.Http.Filters;

namespace Lanravia
{
    /// <summary>
    /// Web API 接口过滤器基类
    /// </summary>
    public class ApiAnalyticsAttribute : ActionFilterAttribute
    {
    }
}
