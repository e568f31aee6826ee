namespace Lanravia.Enum
{
    /// <summary>
    /// 字段比较运算
    /// </summary>
    public enum Operateor
    {
        /// <summary>
        /// 相等
        /// </summary>
        相等 = 0
    }
}
