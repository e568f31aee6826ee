namespace Lanravia.Data
{
    /// <summary>
    /// 执行方式
    /// </summary>
    public enum DataExeOption
    {
        /// <summary>
        /// 执行不返回结果的语句
        /// </summary>
        ExecuteNonQuery = 0
    }
}
