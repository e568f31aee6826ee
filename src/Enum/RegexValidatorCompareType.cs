namespace Lanravia.Enum
{
    /// <summary>
    /// 正则比较方式；两种都要求输入符合规则
    /// </summary>
    public enum RegexValidatorCompareType
    {
        /// <summary>
        /// 符合规则
        /// </summary>
        Mutual = 0,
        IsMatch = 0
    }
}
