namespace Lanravia.Enum
{
    /// <summary>
    /// IP封禁方式
    /// </summary>
    public enum BanType
    {
        /// <summary>
        /// 永久
        /// </summary>
        永久 = 0,
        /// <summary>
        /// 到解除时间后自动解除
        /// </summary>
        自动解除 = 1
    }
}
