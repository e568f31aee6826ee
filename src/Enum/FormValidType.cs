namespace Lanravia.Enum
{
    /// <summary>
    /// 输入限制类型
    /// </summary>
    public enum FormValidType
    {
        /// <summary>
        /// 按字符长度限制
        /// </summary>
        字符串 = 0,

        /// <summary>
        /// 按数值范围限制
        /// </summary>
        数字 = 1,

        /// <summary>
        /// 必选：数字与枚举字段按数值限制（0 为未选择），其他字段按字符长度限制
        /// </summary>
        Must = 2
    }
}
