namespace Lanravia
{
    /// <summary>
    /// 站点设置
    /// </summary>
    public class WebConfig
    {
        /// <summary>
        /// 是否调试模式
        /// </summary>
        public bool isDeBug { get; set; }
    }
}
