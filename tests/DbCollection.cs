using Xunit;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 使用数据库与 HttpContext.Current 的测试依次运行
    /// </summary>
    [CollectionDefinition("db")]
    public class DbCollection
    {
    }
}
