using Lanravia;
using Xunit;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 测试运行器与主程序集可用
    /// </summary>
    public class SmokeTest
    {
        /// <summary>
        /// 站点数据文件中有站点1
        /// </summary>
        [Fact]
        public void SiteOneIsKnown()
        {
            Assert.NotNull(WebInfoManager.GetModelbyCacheId(1));
            Assert.Null(WebInfoManager.GetModelbyCacheId(999));
        }
    }
}
