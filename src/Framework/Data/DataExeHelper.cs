/*
 * Carries one SQL statement with its parameters, plus a settable key name under which an insert's
 * new ID is found in the result.
 */
using Lanravia.MySystemData;

namespace Lanravia.Data
{
    /// <summary>
    /// 一条待执行的SQL及其参数
    /// </summary>
    public class DataExeHelper
    {
        /// <summary>
        /// SQL及参数
        /// </summary>
        public DataExeHelper(string sql, MyDataParameter parameters)
            : this(sql, parameters, DataExeOption.ExecuteNonQuery, DataExeCompare.NullValue, -1)
        {
        }

        /// <summary>
        /// SQL及参数，执行方式，结果比较方式与比较值
        /// </summary>
        public DataExeHelper(string sql, MyDataParameter parameters, DataExeOption option, DataExeCompare compare, int value)
        {
            Sql = sql;
            // A null parameter set is replaced by an empty MyDataParameter, so ParameterArray is
            // never null.
            ParameterArray = parameters ?? new MyDataParameter();
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql { get; }

        /// <summary>
        /// 参数
        /// </summary>
        public MyDataParameter ParameterArray { get; }

        /// <summary>
        /// 插入语句的新ID在执行结果里的键名（空则不取）
        /// </summary>
        public string SetParamName { get; set; }
    }
}
