namespace Lanravia
{
    /// <summary>
    /// 数据实体
    /// </summary>
    public interface IModels
    {
    }
}
