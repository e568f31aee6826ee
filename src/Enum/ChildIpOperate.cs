namespace Lanravia.Enum
{
    /// <summary>
    /// 受限客户端ID请求时对其IP的处理
    /// </summary>
    public enum ChildIpOperate
    {
        /// <summary>
        /// 只拒绝请求，不记录IP
        /// </summary>
        禁止访问 = 0,
        /// <summary>
        /// 记录IP，不自动解除
        /// </summary>
        临时拒绝访问 = 1,
        /// <summary>
        /// 记录IP，到期自动解除
        /// </summary>
        自动解除 = 2
    }
}
