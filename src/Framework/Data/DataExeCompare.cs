namespace Lanravia.Data
{
    /// <summary>
    /// 执行结果的比较方式
    /// </summary>
    public enum DataExeCompare
    {
        /// <summary>
        /// 不比较结果
        /// </summary>
        NullValue = 0
    }
}
