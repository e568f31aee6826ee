namespace Lanravia.Data
{
    /// <summary>
    /// 字段比较方式
    /// </summary>
    public enum DataFieldCompareType
    {
        /// <summary>
        /// 等于 =
        /// </summary>
        等于 = 0
    }
}
