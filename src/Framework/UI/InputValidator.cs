using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 输入限制：字符长度或数值范围，界限为空表示不限
    /// </summary>
    public class InputValidator
    {
        /// <summary>
        /// 输入限制；client、server 为调用方传入的验证位置，服务端总是验证
        /// </summary>
        /// <param name="type">限制类型</param>
        /// <param name="min">最小长度或最小值</param>
        /// <param name="max">最大长度或最大值</param>
        /// <param name="errorMessage">不符合时的提示</param>
        /// <param name="client">客户端验证</param>
        /// <param name="server">服务端验证</param>
        public InputValidator(FormValidType type, string min, string max, string errorMessage, bool client = true, bool server = true)
        {
            Type = type;
            Min = min;
            Max = max;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// 限制类型
        /// </summary>
        public FormValidType Type { get; }

        /// <summary>
        /// 最小长度或最小值
        /// </summary>
        public string Min { get; }

        /// <summary>
        /// 最大长度或最大值
        /// </summary>
        public string Max { get; }

        /// <summary>
        /// 不符合时的提示
        /// </summary>
        public string ErrorMessage { get; }
    }
}
