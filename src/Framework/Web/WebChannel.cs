namespace Lanravia
{
    /// <summary>
    /// 站点页面（App_Data/pages.json）
    /// </summary>
    public class WebChannel
    {
        /// <summary>
        /// 页面ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Url { get; set; }
    }
}
