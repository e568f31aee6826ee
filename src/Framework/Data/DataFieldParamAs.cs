namespace Lanravia.Data
{
    /// <summary>
    /// 条件值的传入方式
    /// </summary>
    public enum DataFieldParamAs
    {
        /// <summary>
        /// 作为参数传入
        /// </summary>
        Parameter = 0
    }
}
