namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据服务基类
    /// </summary>
    public abstract class MySystemDataServiceBase
    {
        /// <summary>
        /// 写操作
        /// </summary>
        public static MySystemDataWriteContext WriteContext { get; } = new MySystemDataWriteContext();
    }
}
