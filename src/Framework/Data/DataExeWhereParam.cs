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
            CompareType = compareType;
            ParamAs = paramAs;
            Value = value;
        }

        /// <summary>
        /// 列名
        /// </summary>
        public string Column { get; }

        /// <summary>
        /// 比较方式
        /// </summary>
        public DataFieldCompareType CompareType { get; }

        /// <summary>
        /// 值的传入方式
        /// </summary>
        public DataFieldParamAs ParamAs { get; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }
    }
}
