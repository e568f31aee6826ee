namespace Lanravia.Enum
{
    /// <summary>
    /// 正则验证位置（可组合）
    /// </summary>
    [System.Flags]
    public enum RegexValidatorParam
    {
        /// <summary>
        /// 客户端
        /// </summary>
        Client = 1,

        /// <summary>
        /// 服务端
        /// </summary>
        Server = 2
    }
}
