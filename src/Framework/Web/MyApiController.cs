using System.Web.Http;

namespace Lanravia
{
    /// <summary>
    /// 接口控制器基类
    /// </summary>
    public abstract class MyApiController : ApiController
    {
    }
}
