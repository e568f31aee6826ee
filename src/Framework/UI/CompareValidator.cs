using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 与另一字段比较（相等）
    /// </summary>
    public class CompareValidator
    {
        /// <summary>
        /// 与另一字段比较；operateor、dataType 只有“相等”“字符串”一种
        /// </summary>
        /// <param name="field">另一字段名（不分大小写）</param>
        /// <param name="errorMessage">不相等时的提示</param>
        /// <param name="operateor">比较运算</param>
        /// <param name="dataType">比较类型</param>
        public CompareValidator(string field, string errorMessage, Operateor operateor, DataType dataType)
        {
            Field = field;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// 另一字段名
        /// </summary>
        public string Field { get; }

        /// <summary>
        /// 不相等时的提示
        /// </summary>
        public string ErrorMessage { get; }
    }
}
