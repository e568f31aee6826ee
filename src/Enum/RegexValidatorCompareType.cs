namespace Lanravia.Enum
{
    /// <summary>
    /// 正则比较方式
    /// </summary>
    public enum RegexValidatorCompareType
    {
        /// <summary>
        /// 符合规则
        /// </summary>
        Mutual = 0
    }
}
