/*
 * Holds a list of RegexEnum rules and one message. CheckItem accepts a non-blank value when any
 * rule in RegexList matches it, and otherwise returns ErrorMessage. The single-rule constructor
 * wraps its rule in a one-element array and delegates to this one.
 */
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 正则验证：非空输入须符合其中一种规则
    /// </summary>
    public class RegexValidator
    {
        /// <summary>
        /// 按一种规则验证
        /// </summary>
        public RegexValidator(RegexEnum regex, string errorMessage, RegexValidatorCompareType compareType, RegexValidatorParam param)
            : this(new RegexEnum[] { regex }, errorMessage, compareType, param)
        {
        }

        /// <summary>
        /// 按多种规则验证，符合其一即可；compareType、param 为调用方传入的比较方式与验证位置，服务端总是验证
        /// </summary>
        public RegexValidator(RegexEnum[] regexList, string errorMessage, RegexValidatorCompareType compareType, RegexValidatorParam param)
        {
            // The caller's array is kept as is. With an empty array, Any is false, so every
            // non-blank value fails.
            RegexList = regexList;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// 规则
        /// </summary>
        public RegexEnum[] RegexList { get; }

        /// <summary>
        /// 不符合时的提示
        /// </summary>
        public string ErrorMessage { get; }
    }
}
