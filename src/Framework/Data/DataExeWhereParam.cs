namespace Lanravia.Data
{
    /// <summary>
    /// SQL条件项
    /// </summary>
    public class DataExeWhereParam
    {
        /// <summary>
        /// 条件项
        /// </summary>
        public DataExeWhereParam(string column, DataFieldCompareType compareType, DataFieldParamAs paramAs, object value)
        {
            Column = column;
            Value = value;
        }

        /// <summary>
        /// 列名
        /// </summary>
        public string Column { get; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }
    }
}
