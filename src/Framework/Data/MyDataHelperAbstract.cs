namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据帮助设置
    /// </summary>
    public abstract class MyDataHelperAbstract
    {
        /// <summary>
        /// 文本列是否使用Unicode
        /// </summary>
        public const bool IsUnicode = true;
    }
}
