namespace Lanravia.UserFilesType
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public enum UserFilesLogType
    {
        /// <summary>
        /// The value 8 is the same as in the other list log types.
        /// </summary>
        UserFilesList = 8
    }
}
