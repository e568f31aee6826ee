using System.Web.Mvc;

namespace Lanravia
{
    /// <summary>
    /// MVC 页面过滤器基类
    /// </summary>
    public class PageAnalyticsAttribute : ActionFilterAttribute
    {
    }
}
