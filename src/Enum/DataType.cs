namespace Lanravia.Enum
{
    /// <summary>
    /// 字段比较时的数据类型
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 按字符串比较
        /// </summary>
        字符串 = 0
    }
}
